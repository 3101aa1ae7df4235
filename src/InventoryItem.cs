/*
 * One inventory entry. Sprite is null without an asset, and Quantity reads the obscured useQty,
 * not quantity.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InventoryItem 
{
	public int			quantity;
	public ItemAsset	asset;
	public int			assetId = -1;
	public ObscuredInt	useQty = 0;

	public	Sprite	Sprite	{ get{ return asset == null ? null : asset.sprite; }}
	public	int		Quantity{ get{ return useQty; }}
}
