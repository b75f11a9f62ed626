/*
 * Level class with no members of its own; GameLevelBase supplies everything.
 */
using UnityEngine;

public class GameLevel10 : GameLevelBase {
}
