/*
 * A chest that opens only after the player watches an ad. Entering its trigger makes it usable and
 * shows a prompt. Interact hides the chest's collider and starts the ad, and the ad callback plays
 * the open animation. Half a second later the inherited Reward drops loot. Unlike a LockedChest it
 * needs no key and always drops a fixed count.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;

public class AdChest : LockedChest 
{
	public GameObject	text;
	public TextMeshPro	textMesh;

	/// <summary>
	/// Registers the chest with the map's spawned list and resets its visuals. usable starts false,
	/// so the chest waits for the player to walk into its trigger.
	/// </summary>
	public void	Init(Vector2 position)
	{
		GameController.instance.map.AddSpawned(this);

		myTransform.position = position;
		sprite.color = Color.white;
		collider.enabled = true;
		usable = false;
		text.SetActive(false);

		textMesh.text = GameController.instance.lang.Translate(Definitions.kWatchAdOpen);
	}

	public override	void	Interact(ItemAsset item)
	{
		if (usable)
		{
			MyAnalytics.LogClick("AdChestOpen", "Ad");

			// Disabling before the ad starts blocks a second Interact while the ad plays.
			Disable();
			AdManager.instance.ShowAdWithCallback(Open);
		}
	}

	void	Open()
	{
		GameController.instance.adPromo.AdChestOpened();
		text.SetActive(false);
		anim.SetTrigger(Definitions.anim_Open);
		Invoke("Reward", 0.5f);
	}

	protected override IEnumerator	GenerateLoot()
	{
		// The drop count is always the item's minDrop, not the random count that LockedChest uses
		// for keyless chests.
		int loot = itemAsset.minDrop;
		int zoneId = GameController.instance.map.myCurrentZone;

		itemAsset.drops.lootTable.rdsCount = loot;

		foreach (RDSItem item in itemAsset.drops.lootTable.rdsResult)
		{
			if (item.ItemAsset.prefab != null)
			{
				GameController.instance.dropManager.DropItem(myTransform.position, UnityEngine.Random.Range(-150, 150), UnityEngine.Random.Range(200, 250), item.ItemAsset, item.ItemAsset.Quantity, zoneId, true);
			}

			if (burst == false)
			{
				yield return delay;
			}
		}

		yield return saveWait;

		GameController.instance.Save();
	}

	void	Disable()
	{
		usable = false;
		collider.enabled = false;
		text.SetActive(false);
	}

	void	OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.layer == Definitions.kPlayerLayer)
		{
			usable = true;
			text.SetActive(true);
		}
	}

	void	OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.layer == Definitions.kPlayerLayer)
		{
			usable = false;
			text.SetActive(false);
		}
	}
}
