/// <summary>
/// Drop rarity. The value is the weight of the drop in a loot table (ItemAsset.DropChance and
/// ChestChance use it as is), so a lower value is rarer.
/// </summary>
public enum Chance
{
    Junk_2000 = 2000,
    Common_1000 = 1000,
    Uncommon_500 = 500
}
