/*
 * Pairs one loot item with a chance value and a unique flag.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "DropAsset", menuName = "Items/Drop")]
public class DropAsset : ScriptableObject
{
    public ItemAsset lootAsset;
    public float chance;
    public bool unique = false;

}
