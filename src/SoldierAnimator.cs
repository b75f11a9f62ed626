using UnityEngine;

/// <summary>
/// Marks a soldier's animated body, as an EpicCharacterItem refers to it.
/// </summary>
public class SoldierAnimator : MonoBehaviour
{
}
