/// <summary>
/// Kinds of soldier.
/// </summary>
public enum SoldierType
{
    Melee,
    Range
}
