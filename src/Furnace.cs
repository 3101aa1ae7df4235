/*
 * Runs a timed crafting machine. Interact passes the held item to BakeItem; if the item matches a
 * recipe and all materials are present, they are consumed and product, quantity and a Unix finish
 * time are stored, then _BakeIt starts and state is saved. When the wait ends, IsReady shows a
 * bubble with the product sprite, and the next interaction collects it through TakeItem, whose
 * Reset clears state and deletes the save. Start reloads saved state, and three seconds later
 * CheckProduction resumes or finishes the wait. Every coroutine runs under the instance-id tag, so
 * one KillCoroutines call stops them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using DG.Tweening;

public class Furnace : Machine {
	
	public CraftTimerAssetList receipes;
	public Sprite[] spriteVariants;
	public string saveTag;
	public Sfx bakeSound;

	/// <summary>
	/// A Unix timestamp in seconds; Reset sets it to -1.
	/// </summary>
	protected int finishTime;
	protected int quantity;
	protected ItemAsset product;
	protected bool ready;
	protected int furnaceId;
	protected SpriteRenderer productSprite;
	protected GameObject bubble;
	protected IEnumerator<float> bakeRoutine;
    protected IEnumerator<float> shakeRoutine;

    protected string savePath;
	protected int actualReceipeIndex = -1;
	/// <summary>
	/// Layout: [0] finishTime, [1] quantity, [2] product id, [3] recipe index.
	/// </summary>
	protected int[] saveData = new int[5]; 

	/// <summary>
	/// When no save exists, the fields keep their Setup values, including a null product, so
	/// CheckProduction does nothing.
	/// </summary>
	private void Load()
	{
		if (ES2.Exists (savePath)) {

			saveData = ES2.LoadArray<int> (savePath);

			finishTime = saveData [0];
			quantity = saveData [1];

			product = GameController.instance.itemList.Item (saveData [2]);
			actualReceipeIndex = saveData [3];

		}
	}

	/// <summary>
	/// Reads product.id, so product must be set before this is called; both BakeItem paths assign
	/// it first.
	/// </summary>
	protected void Save()
	{
		saveData [0] = finishTime;
		saveData [1] = quantity;
		saveData [2] = product.id;
		saveData [3] = actualReceipeIndex;
		ES2.Save (saveData, savePath);
	}
	
	// Local Functions

	protected override void Setup () {
		
		// Each furnace needs its own saveTag. Two furnaces sharing one would load and overwrite
		// the same entry.
		savePath = Definitions.m_CharacterSavePath + saveTag;

		// Child 1 must be the bubble, and its first child must hold the product SpriteRenderer.
		// Reordering the children breaks these lookups.
		bubble =  myTransform.GetChild (1).gameObject;
		productSprite = myTransform.GetChild (1).GetChild (0).GetComponent<SpriteRenderer> ();

		bubble.SetActive (false);
		product = null;
	}

	private void Start()
	{
		// spriteVariants[0] is the idle look and [1] the working look, which _BakeIt sets.
		sprite.sprite = spriteVariants[0];
		Load ();

		// Invoke finds CheckProduction by its name string, so renaming the method stops this call
		// without any compile error.
		Invoke ("CheckProduction", 3f);

	}

	public virtual void CheckProduction() {

		if (product != null) {
            

            // When server time is not confirmed, or the device clock is more than a day ahead of the
            // server, it waits a fixed 600 seconds instead of trusting finishTime.
            if (!ServerCheck.UPDATED)
            {
                bakeRoutine = Timing.RunCoroutine(_BakeIt(600), GetInstanceID().ToString());
                return;
            }

            // For example, if the device clock reads 25 hours past the server timestamp, UtcNow
            // minus one day is still later than it. The furnace then waits 600 s.
            if (System.DateTime.UtcNow.AddDays (-1) > Helpers.ConvertFromUnixTimestamp (ServerCheck.TS))
            {
                bakeRoutine = Timing.RunCoroutine (_BakeIt (600), GetInstanceID ().ToString ());
                return;
            }

			
            

			// With finishTime 1000, a current time of 940 gives a 60 s wait and 1001 makes it
			// ready at once. A current time exactly equal to finishTime takes the else branch with
			// a wait of 0.
			if ((int)Helpers.GetTimeStamp() > finishTime) {
			
				IsReady ();
			} else {

				float time = finishTime - (int)Helpers.GetTimeStamp ();

				bakeRoutine = Timing.RunCoroutine (_BakeIt (time), GetInstanceID ().ToString ());
			}

		}

	}

	public override void Interact (ItemAsset item)
	{
		BakeItem (item);
	}

	public virtual void BakeItem (ItemAsset item)
	{

		// While a product exists, whether still baking or ready, every interaction goes to
		// TakeItem. TakeItem does nothing until ready is true.
		if (product != null) {

			TakeItem ();
			return;
		}

		if (item == null) {
			return;
		}

		int receipeIndex = receipes.FindReceipeIndex (item.id);

		if (receipeIndex < 0) {
			return;
		}

		actualReceipeIndex = receipeIndex;

		ReceipesAsset receipe = receipes.GetReceipe (receipeIndex);

		bool canMake = true;
		// Every material is checked before any is removed, so a missing one never costs the player
		// a partial set.
		for (int i = 0; i < receipe.receipes.Length; i++) {
			if (!GameController.instance.hud.inventory.HaveItems (receipe.receipes [i].itemAsset.id, receipe.receipes [i].quantity)) {
				canMake = false;
                GameController.instance.hud.message.Show(Definitions.kMissingMaterialsText, true);
                break;
			}
		}

		if (!canMake) {
			return;
		}

        

		GameController.instance.sound.PlaySfx (bakeSound);

		for (int i = 0; i < receipe.receipes.Length; i++) {
			GameController.instance.hud.inventory.RemoveItems (receipe.receipes [i].itemAsset.id, receipe.receipes [i].quantity);
		}

		quantity = receipe.productQty;
		product = receipe.productAsset;
		// Current Unix time plus the recipe duration in seconds: 1000 + 300 gives 1300. This is
		// the value CheckProduction compares against after a reload.
		finishTime = (int)Helpers.GetTimeStamp () + receipe.duration;

		bakeRoutine =  Timing.RunCoroutine (_BakeIt (receipe.duration), GetInstanceID ().ToString ());

		// The furnace state is saved before the global save.
		Save ();

		GameController.instance.Save ();

		MyAnalytics.LogClick (item.title, "Furnace");

        // Per-product smelt counters in the character save. Two product ids use fixed tags, and
        // any other recipe with log set uses the product asset name as its tag. Each counter
        // starts at 0 when missing and goes up by one for each bake.
        if(receipe.productAsset.id == 323225)
        {
            int qty = 0;
            if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=firesmelt"))
            {
                qty = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=firesmelt");
            }

            qty++;

            ES2.Save<int>(qty, Definitions.m_CharacterSavePath + "&tag=firesmelt");
        }
        else if (receipe.productAsset.id == 267920)
        {
            int qty = 0;
            if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=erbiumsmelt"))
            {
                qty = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=erbiumsmelt");
            }

            qty++;

            ES2.Save<int>(qty, Definitions.m_CharacterSavePath + "&tag=erbiumsmelt");
        }
        else if (receipe.log)
        {
            int qty = 0;
            if (ES2.Exists(Definitions.m_CharacterSavePath + "&tag=" + receipe.productAsset.name ))
            {
                qty = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=" + receipe.productAsset.name);
            }

            qty++;

            ES2.Save<int>(qty, Definitions.m_CharacterSavePath + "&tag=" + receipe.productAsset.name);
        }

    }

	/// <summary>
	/// Shows the working sprite, starts the shake loop, then waits the given seconds on the Timing
	/// scheduler before calling IsReady.
	/// </summary>
	protected IEnumerator<float> _BakeIt(float time) {

		sprite.sprite = spriteVariants [1];
        shakeRoutine = Timing.RunCoroutine(_Shake(), GetInstanceID().ToString());
        yield return Timing.WaitForSeconds (time);

		IsReady ();

	}
    
    private IEnumerator<float> _Shake()
    {
        // Shakes every 2.5 s until ready turns true or KillCoroutines stops it.
        while (!ready)
        {
            spriteTransform.DOShakePosition(0.5f, 0.1f, 10, 90, false, true);
            yield return Timing.WaitForSeconds(2.5f);
        }
    }


	protected void IsReady() {
		// _BakeIt and _Shake share the instance-id tag, so this single call stops both.
		Timing.KillCoroutines (GetInstanceID ().ToString ());
		ready = true;

		bubble.SetActive (true);
		sprite.sprite = spriteVariants [0];

		// Needs a non-null product; every path that reaches here sets one first.
		productSprite.sprite = product.sprite;
    }



    public void TakeItem() {

		if (ready) {

			GameController.instance.sound.PlaySfx (Sfx.loot);


			// If the inventory is full, the product and ready state stay as they are, so the
			// player can collect it after freeing space.
			if (GameController.instance.hud.inventory.AddToInventory (product, quantity, false)) {
				
				Reset ();
				GameController.instance.Save ();

			} else {
				GameController.instance.hud.message.Show (Definitions.kInventoryFullText, true);
			}


		}

	}

	/// <summary>
	/// Sets the fields to -1 or null and deletes the save, so the next Load finds nothing to
	/// restore.
	/// </summary>
	protected virtual void Reset() {

		Timing.KillCoroutines (GetInstanceID ().ToString ());
		bubble.SetActive (false);
		ready = false;

		finishTime = -1;
		quantity = -1;
		product = null;

		productSprite.sprite = null;

		ES2.Delete (savePath);

	}

}
