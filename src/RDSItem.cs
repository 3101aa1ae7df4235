using rds;

/// <summary>
/// Entry of a loot table: an item or a unit. The index is the entry's position in the list the
/// table was built from.
/// </summary>
public class RDSItem : RDSObject
{
    private readonly int index;
    private readonly ItemAsset item;
    private readonly UnitAsset unit;

    public RDSItem(int index, ItemAsset item)
    {
        this.index = index;
        this.item = item;
    }

    public RDSItem(int index, UnitAsset unit)
    {
        this.index = index;
        this.unit = unit;
    }

    public ItemAsset ItemAsset { get { return item; } }
    public UnitAsset UnitAsset { get { return unit; } }
}
