/*
 * One recipe: the product and its amount, a duration, a holdingItem for furnace lookup, and
 * ingredient entries of item and quantity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReceipesAsset", menuName = "Items/ReceipeItem")]
public class ReceipesAsset : ScriptableObject
{
    public ItemAsset productAsset;
    public int productQty;
    public int duration; //in seconds
    [Header("This is for furnace crafting")]
    public ItemAsset holdingItem; 
    [Header("MAX 3")]
    public ReceipeItem[] receipes;
    public bool log;
    [System.Serializable]
    public class ReceipeItem
    {
        public ItemAsset itemAsset;
        public int quantity;
    }
}
