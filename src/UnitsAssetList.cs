/*
 * Looks up a unit by id. Id 0 returns null without scanning, and the first matching unit wins.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UnitsAssetList", menuName = "Items/UnitsAssetList")]
public class UnitsAssetList : ScriptableObject {
    public UnitAsset[] units;
    public UnitAsset Unit(int id)
    {
        if (id == 0)
        {
            return null;
        }
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i].id == id)
            {
                return units[i];
            }
        }
        return null;
    }
}
