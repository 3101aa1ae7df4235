/*
 * Holds per-item quantity and current values, plus minAge and maxAge.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ValidationAssetList", menuName = "Items/ValidationAssetList")]
public class ValidationAssetList : ScriptableObject {
    public float minAge;
    public float maxAge = 2;
	public ValidateItem[] items;

    /// <summary>
    /// Unlike the other id lookups here, id 0 is not rejected. The first entry whose item id
    /// matches is returned, or null if none does.
    /// </summary>
    public ValidateItem Item(int id)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].item.id == id)
                return items[i];
        }

        return null;
    }

    [System.Serializable]
    public class ValidateItem
    {
        public ItemAsset item;
        public int quantity;
        public int current;
    }

}
