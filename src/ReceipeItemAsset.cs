/*
 * Pairs an ingredient item with a quantity.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ReceipeItemAsset", menuName = "Items/ReceipeIngredient")]
public class ReceipeItemAsset : ScriptableObject
{
    public ItemAsset itemAsset;
    public int quantity;
}
