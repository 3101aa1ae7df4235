/*
 * A chest that opens when hit or interacted with, and needs a key item if requiredKey is set.
 * Opening plays the animation, and half a second later spawns loot from the item's drop table,
 * then waits five seconds and saves. A keyed chest consumes one key and afterwards returns to idle
 * and usable, so it can be opened again. A keyless chest stays spent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LockedChest : Objects 
{
	public ItemAsset	requiredKey;

	protected bool		usable;
	protected Animator	anim;
	/// <summary>
	/// When burst is true, every drop spawns in one frame; when false, drops come 0.05 s apart.
	/// </summary>
	public bool burst = true;
	public int	maxItems = 6;
	protected	WaitForSeconds	saveWait = new WaitForSeconds(5f);
	protected	WaitForSeconds	delay = new WaitForSeconds(0.05f);

	protected override	void	Setup()
	{
		anim = GetComponentInChildren<Animator>();
		sprite.color = Color.white;
		collider.enabled = true;
		usable = true;
	}

	public	override	bool	TakeHit(int dmg)
	{
		// Hits open only keyless chests; a keyed chest needs Interact with the key.
		if (usable && requiredKey == null)
		{
			Open();
			return true;
		}
		return false;
	}

	public	override	void	Interact(ItemAsset item)
	{
		if (usable)
		{
			if (requiredKey == null || item == requiredKey)
			{
				if (requiredKey != null)
				{
					GameController.instance.hud.inventory.RemoveItems(item.id, 1);
					GameController.instance.hud.inventory.Save();
				}
				Open();
			}
			else
			{
				// Shows the need-text with %s replaced by the key's title, and shakes the sprite.
				GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kNeedText).Replace("%s", requiredKey.Title), true);
				spriteTransform.DOShakePosition(0.25f, 0.25f, 10, 90, false, true);
			}
		}
	}

	void	Open()
	{
		usable = false;	
		MyAnalytics.LogClick(name, "LockedChest");
		anim.SetTrigger(Definitions.anim_Open);
		Invoke("Reward", 0.5f);
	}

	protected void	Reward()
	{
		StartCoroutine(GenerateLoot());
	}

	protected virtual IEnumerator	GenerateLoot()
	{
		bool	hacker = GameController.fingHacker;

		int loot = itemAsset.minDrop;
		int zoneId = GameController.instance.map.myCurrentZone;

		// Random.Range with ints excludes the maximum, so a maxItems of 6 rolls 1 to 5 items.
		// Keyed chests always drop minDrop.
		itemAsset.drops.lootTable.rdsCount = requiredKey == null ? Random.Range(1, maxItems) : loot;

		// With the static fingHacker flag set, only one result is rolled, and an item of Uncommon
		// rarity or lower aborts the loot with an exception before it is dropped.
		if (hacker)
		{
			itemAsset.drops.lootTable.rdsCount = 1;
		}

		foreach (RDSItem item in itemAsset.drops.lootTable.rdsResult)
		{
			if (item.ItemAsset.prefab != null)
			{
				if (hacker && item.ItemAsset.rarity <= RDS.Rarity.Uncommon)
				{
					throw new UnassignedReferenceException("empty chest error " + GameController.instance.uid + "_" + GameController.instance.hero.nickname);
				}

				GameController.instance.dropManager.DropItem(myTransform.position, Random.Range(-150, 150), Random.Range(200, 250), item.ItemAsset, item.ItemAsset.Quantity, zoneId, true);
			}

			if (burst == false)
			{
				yield return delay;
			}
		}

		// The save waits five seconds, after the drops have spawned.
		yield return saveWait;

		if (requiredKey != null)
		{
			Reset();
		}

		GameController.instance.Save();
	}

	protected void	Reset()
	{
		anim.SetTrigger(Definitions.anim_Idle);

		if (requiredKey != null)
		{
			usable = true;
		}
	}

	void	Disable()
	{
		usable = false;
		collider.enabled = false;
	}
}
