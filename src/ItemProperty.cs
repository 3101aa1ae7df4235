/// <summary>
/// Property of a ring; None (0) is no property.
/// </summary>
public enum ItemProperty
{
    None,
    HPRegen,
    MPRegen,
    PoisonImmune,
    FatigueImmue,
    CriticalChance
}
