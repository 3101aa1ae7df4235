/*
 * Builds an rds table from unit when enabled, using equal weights if sameChance is set or each
 * unit's rarity otherwise. Boss units are held separately and not added.
 */
using UnityEngine;
using rds;

[CreateAssetMenu(fileName = "UnitAssetList", menuName = "Items/UnitAssetList")]
public class UnitAssetList : ScriptableObject {
    public UnitAsset[] unit;
    public RDSTable lootTable;
    public UnitAsset[] boss;
    public bool sameChance=false;

    void OnEnable()
    {
        // Built only once. unqiueSpawn passes through as the entry's unique flag.
        if (lootTable == null)
        {
            lootTable = new RDSTable();
            for (int i = 0; i < unit.Length; i++)
            {
                if (sameChance)
                {
                    lootTable.AddEntry(new RDSItem(i, unit[i]), 1, unit[i].unqiueSpawn);
                }
                else
                {
                    lootTable.AddEntry(new RDSItem(i, unit[i]), unit[i].rarity, unit[i].unqiueSpawn);
                }
            }

        }
    }
}
