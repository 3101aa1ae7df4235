/*
 * Item registry looked up by asset reference or by id, with sprite and name helpers that return
 * null or an empty string when nothing matches.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ItemAssetList", menuName = "Items/List", order = 1)]
public class ItemAssetList : ScriptableObject {
    public ItemAsset[] items;
    public ItemAsset currency;

    /// <summary>
    /// Returns the reference only when items contains it, so it doubles as a membership check.
    /// </summary>
    public ItemAsset Item(ItemAsset asset)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == asset)
            {
                return items[i];
            }
        }
        return null;
    }

    public Sprite Sprite(ItemAsset asset)
    {
        ItemAsset item = Item(asset);
        return item != null ? item.sprite : null;
    }

    public string Title(ItemAsset asset)
    {
        ItemAsset item = Item(asset);
        // Uses the asset's object name, not the translated title field.
        return item != null ? item.name : string.Empty;
    }

    public ItemAsset Item(int id)
    {
        // Id 0 means no item and returns null without scanning. With duplicate ids the first entry
        // wins.
        if (id == 0)
        {
            return null;
        }
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id == id)
            {
                return items[i];
            }
        }
        return null;
    }

    public Sprite Sprite(int id)
    {
        ItemAsset item = Item(id);
        return item != null ? item.sprite : null;
    }

    public string Title(int id)
    {
        ItemAsset item = Item(id);
        return item != null ? item.name : string.Empty;
    }
}
