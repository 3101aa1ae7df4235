/*
 * Holds three item arrays. ContainsItem searches only items, comparing references and returning
 * true on the first match.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "UndiscardableItemAssetList", menuName = "Items/UndiscardableItemAssetList")]
public class UndiscardableItemAssetList : ScriptableObject
{
    public ItemAsset[] items;
    public ItemAsset[] discardList;
    public ItemAsset[] tradeList;

    public bool ContainsItem(ItemAsset asset)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == asset)
            {
                return true;
            }
        }
        return false;
    }
}
