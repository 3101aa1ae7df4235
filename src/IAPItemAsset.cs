/*
 * One shop entry: the item, how many are given, and its gem, coin and survival costs.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "IAPItemAsset", menuName = "Items/IAPItemAsset")]
public class IAPItemAsset : ScriptableObject {
    public ItemAsset item;
    public int gemCost;
    public int coinCost;
    public int survivalCost;
    public int quantity;
}
