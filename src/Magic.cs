/// <summary>
/// Spell an item casts (ItemAsset.castMagic); stored only, so its values are plain numbers.
/// </summary>
public enum Magic
{
}
