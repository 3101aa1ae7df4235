/*
 * Hatches eggs using the Furnace timer flow. Like the base BakeItem, it checks that all recipe
 * materials are present, consumes them, sets the finish time, starts _BakeIt and saves. The
 * differences are a "You need ..." message when no usable egg is given, the fixed furnace sound,
 * and a product taken from the egg's hatch loot table instead of the recipe's product.
 */
using System;
using UnityEngine;
using MovementEffects;

public class EggHatcher : Furnace {

	public override void BakeItem (ItemAsset item)
	{

		if (product != null) {

			TakeItem ();
			return;
		}

		// A null item and an item with no recipe show the same message. The "%s" in kNeedText is
		// replaced with the translated egg title.
		if (item == null) {
			GameController.instance.hud.message.Show (GameController.instance.lang.Translate(Definitions.kNeedText).Replace("%s",GameController.instance.lang.Translate("monsteregg.title")), false);

			return;
		}

		int receipeIndex = receipes.FindReceipeIndex (item.id);

		if (receipeIndex < 0) {
			GameController.instance.hud.message.Show (GameController.instance.lang.Translate(Definitions.kNeedText).Replace("%s",GameController.instance.lang.Translate("monsteregg.title")), false);

			return;
		}

		ReceipesAsset receipe = receipes.GetReceipe (receipeIndex);

		bool canMake = true;
		for (int i = 0; i < receipe.receipes.Length; i++) {
			if (!GameController.instance.hud.inventory.HaveItems (receipe.receipes [i].itemAsset.id, receipe.receipes [i].quantity)) {
				canMake = false;
				break;
			}
		}

		if (!canMake) {
			return;
		}
			
		GameController.instance.sound.PlaySfx (Sfx.furnace);

		for (int i = 0; i < receipe.receipes.Length; i++) {
			GameController.instance.hud.inventory.RemoveItems (receipe.receipes [i].itemAsset.id, receipe.receipes [i].quantity);
		}
		
		quantity = receipe.productQty;
		AssignHatchedEgg (receipe.productAsset);
		finishTime = (int)Helpers.GetTimeStamp () + receipe.duration;

		bakeRoutine =  Timing.RunCoroutine (_BakeIt (receipe.duration), GetInstanceID ().ToString ());

		Save ();

		GameController.instance.Save ();

		MyAnalytics.LogClick (item.title, "Furnace");
	}

	private void AssignHatchedEgg(ItemAsset egg)
	{
		// The loot table is set to one result before its rdsResult collection is enumerated below.
		egg.hatchList.lootTable.rdsCount = 1;

		var all = egg.hatchList.lootTable.rdsResult.GetEnumerator ();

		// When more than one result has a prefab, the last one wins. If none has one, the
		// recipe's own product (the egg) comes back.
		product = egg;
		while (all.MoveNext()) {

			RDSItem item = all.Current as RDSItem;

			if (item.ItemAsset.prefab != null) {

				product = item.ItemAsset;
			}

		}
	}

}
