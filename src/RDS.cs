/// <summary>
/// Rarity thresholds of the loot tables, as drop weights (Chance).
/// </summary>
public static class RDS
{
    public static class Rarity
    {
        public const Chance Uncommon = Chance.Uncommon_500;
    }
}
