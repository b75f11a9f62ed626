/*
 * Lock-screen handler whose OK button sends the player back to the previous level.
 */
using UnityEngine;

public class GameLock : MonoBehaviour
{
    public void onButtonOK()
    {
        GameplayCanvas.Instance.previousLevel();
    }
}
