/*
 * Finds recipes by their product's id, the same lookup CraftingRecipeList does, and returns them
 * by list index.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "ReceipesAssetList", menuName = "Items/ReceipesList")]
public class ReceipesAssetList : ScriptableObject {
    public List<ReceipesAsset> receipes;

    public int FindReceipeIndex(int id)
    {
        for (int i = 0; i < receipes.Count; i++)
        {
            if (receipes[i].productAsset.id == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Indexes from 0 to Count - 1 are returned. Anything else, including the -1 from a failed
    /// search, throws UnassignedReferenceException.
    /// </summary>
    public ReceipesAsset GetReceipe(int index)
    {
        if (index >= 0 && index < receipes.Count)
        {
            return receipes[index];
        }
        throw new UnassignedReferenceException("Invalid receipe index");
    }
}
