/*
 * Looks up level traps by id.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "TrapsAssetList", menuName = "Items/TrapsAssetList")]
public class TrapsAssetList : ScriptableObject {
    public LevelTrapAsset[] traps;

    /// <summary>
    /// Id 0 returns null before scanning, matching the unset id of LevelTrapAsset. The first trap
    /// with a matching id wins.
    /// </summary>
    public LevelTrapAsset Item(int id)
    {
        if (id == 0)
        {
            return null;
        }
        for (int i = 0; i < traps.Length; i++)
        {
            if (traps[i].id == id)
            {
                return traps[i];
            }
        }
        return null;
    }
}
