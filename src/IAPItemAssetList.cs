/*
 * Serialized list of IAPItemAsset shop entries in one editable asset.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "IAPItemAssetList", menuName = "Items/IAPItemAssetList")]
public class IAPItemAssetList : ScriptableObject {
    public List<IAPItemAsset> iap;
}
