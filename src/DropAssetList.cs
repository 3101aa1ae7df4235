/*
 * Builds an rds loot table from the drops array when the asset is enabled. Each entry's weight
 * comes from chest chances, equal weights or drop chances.
 */
using UnityEngine;
using rds;

[CreateAssetMenu(fileName = "DropAssetList", menuName = "Items/DropList")]
public class DropAssetList : ScriptableObject {
    public ItemAsset[] drops;
    public RDSTable lootTable;

    public bool useChestDrop;
    public bool sameChance;
	// Use this for initialization
	void OnEnable () {
        // Only a missing table is built, so an existing one is kept and its entries are not added
        // twice.
        if (lootTable == null)
        {
            lootTable= new RDSTable();
            for (int i = 0; i < drops.Length;i++ )
            {
                // useChestDrop takes priority over sameChance, so with both set ChestChance is
                // still used.
                if (useChestDrop)
                {
                    lootTable.AddEntry(new RDSItem(i, drops[i]),drops[i].ChestChance,drops[i].unique);
                }
                else
                {
                    if (sameChance)
                    {
                        lootTable.AddEntry(new RDSItem(i, drops[i]), 1, drops[i].unique);
                    }
                    else
                    {
                        lootTable.AddEntry(new RDSItem(i, drops[i]), drops[i].DropChance, drops[i].unique);
                    }
                }
            }
        }

	}
}
