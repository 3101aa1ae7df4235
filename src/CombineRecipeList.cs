/*
 * Serialized list of CombineRecipe assets, kept as one editable asset.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "CombineRecipeList", menuName = "Items/CombineRecipeList")]
public class CombineRecipeList : ScriptableObject {
    public List<CombineRecipe> recipes;
}
