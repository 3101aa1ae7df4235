/// <summary>
/// Status effects. UI_Status shows statusContainer's child at index (int)status, so the order here is
/// the order of those children. None (0, the default of an unset field) is no status.
/// </summary>
public enum UnitStatus
{
    None,
    Poison,
    Fatigue,
    ManaBreak
}
