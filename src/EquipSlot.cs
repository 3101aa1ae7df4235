/// <summary>
/// Equipment slot whose stat bonuses PlayerStats keeps apart.
/// </summary>
public enum EquipSlot
{
    Head,
    Body,
    Shield,
    Ring1,
    Ring2
}
