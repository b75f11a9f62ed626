/// <summary>
/// The two sides of a battle (Constant.Side_max); the value indexes per-side lists.
/// </summary>
public enum Side
{
    Hero,
    Enemy
}
