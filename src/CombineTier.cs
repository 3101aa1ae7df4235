/// <summary>
/// Tier of a combine recipe and of the combo book that lists it; only compared for equality, so
/// its values are plain numbers.
/// </summary>
public enum CombineTier
{
}
