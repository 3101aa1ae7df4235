/*
 * Describes one combine recipe: a tier, three input item slots, the product and its quantity, a
 * success value, and a sound for each outcome.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CombineRecipe", menuName = "Items/CombineRecipe")]
public class CombineRecipe : ScriptableObject {
    public CombineTier tier;
    public ItemAsset item1;
    public ItemAsset item2;
    public ItemAsset item3;
    public ItemAsset product;
    public int quantity;
    public float success;
    public Sfx successSound;
    public Sfx failSound;

}
