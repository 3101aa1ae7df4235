/*
 * Finds timed recipes by the id of their holdingItem and returns them by list index.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "CraftTimerAssetList", menuName = "Items/CraftTimerAssetList")]
public class CraftTimerAssetList : ScriptableObject {
    

    public List<ReceipesAsset> receipes;

    /// <summary>
    /// Returns the first matching index, or -1 when none matches. Every entry needs a holdingItem
    /// assigned.
    /// </summary>
    public int FindReceipeIndex(int id)
    {
        for (int i = 0; i < receipes.Count; i++)
        {
            if (receipes[i].holdingItem.id == id)
            {
                return i;
            }
        }
        return -1;
    }

    public ReceipesAsset GetReceipe(int index)
    {
        if (index >= 0 && index < receipes.Count)
        {
            return receipes[index];
        }
        throw new UnassignedReferenceException("Invalid receipe index");
    }

}
