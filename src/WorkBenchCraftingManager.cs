/*
 * Drives the workbench crafting panel. Show fills a list of reusable UI slots from a recipe list.
 * ShowCraft records the selected recipe and deselects the other slots. Craft checks that the
 * inventory has room for the product and that all materials are present before it consumes the
 * ingredients and adds the product. Craft reads currentRecipe, so ShowCraft must run before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WorkBenchCraftingManager : MonoBehaviour {
	
	private const int BOXES = 5;

	public GameObject craftPrefab;
	[SerializeField]      private Transform actualList;
	[SerializeField] private UI_ItemInfo itemInfo;
	[SerializeField]      private GameObject mainContainer;
	public Image[] boxButtons;
	private ReceipesAsset currentRecipe;
	private List<UI_CraftSlot> craftSlots = new List<UI_CraftSlot>();

	void Awake () {
		mainContainer.SetActive(false);
	}
	
	public void Show(CraftingRecipeList list)
    {

        int i = 0;

        // Slots are reused and never destroyed. With 5 existing slots, a 3-recipe list
        // re-initialises slots 0 to 2 and disables 3 and 4. A 7-recipe list re-initialises 0 to 4
        // and creates slots 5 and 6.
        for (i =0;i<list.receipes.Count;i++)
        {
            if (i<craftSlots.Count)
            {
                craftSlots[i].Init(list.receipes[i]);
            }
            else
            {
                AddSlot(list.receipes[i]);
            }
        }

        for (;i< craftSlots.Count; i++)
        {
            craftSlots[i].Disable();
        }

        mainContainer.SetActive(true);
    }
	
	public void Hide()
    {
        mainContainer.SetActive(false);
    }
	
	private void AddSlot(ReceipesAsset recipe)
	{
		GameObject tempObj = Instantiate(craftPrefab);
		tempObj.transform.SetParent(actualList, false);
    	UI_CraftSlot scr = tempObj.GetComponent<UI_CraftSlot>();
    	craftSlots.Add(scr);

		scr.Init(recipe);
	}

	public void ShowCraft(ReceipesAsset recipe, int slotIndex)
    {
        DeselectAllBut(slotIndex);

        currentRecipe = recipe;

		GameController.instance.hud.itemInfo.Show (recipe.productAsset);
		itemInfo.ShowCraft(recipe);

	}
	
	public void DeselectAllBut(int slotIndex) {
        for (int i = 0; i < craftSlots.Count; i++)
        {
            if (i == slotIndex) continue;

			craftSlots[i].Deselect();
        }
    }

	public void Craft()
	{
		bool canMake = true;

		// Inventory space is checked before materials; -1 means no slot can take productQty of the
		// product.
		int inventoryIndex = GameController.instance.hud.inventory.GetSameOrEmptySlot(currentRecipe.productAsset, currentRecipe.productQty);

		if (inventoryIndex == -1) {

			GameController.instance.sound.PlayClick ();
			GameController.instance.hud.message.Show (Definitions.kInventoryFullText, true);
			return;
		}

		// Every material is checked before any is removed, so a failed craft never takes
		// ingredients.
		for (int i = 0; i < currentRecipe.receipes.Length; i++) {
			if (!GameController.instance.hud.inventory.HaveItems (currentRecipe.receipes [i].itemAsset.id, currentRecipe.receipes [i].quantity)) {
				canMake = false;

				GameController.instance.hud.message.Show (Definitions.kMissingMaterialsText, true);
				break;
			}
		}

		if (canMake) {
			for (int i = 0; i < currentRecipe.receipes.Length; i++) {
				GameController.instance.hud.inventory.RemoveItems (currentRecipe.receipes [i].itemAsset.id, currentRecipe.receipes [i].quantity);
			}

			GameController.instance.sound.PlaySfx (Sfx.craft);
			// Space for the product was confirmed earlier in this method, before any ingredients
			// were removed.
			GameController.instance.hud.inventory.AddToInventory (currentRecipe.productAsset, currentRecipe.productQty, false);
            MyAnalytics.LogSurvivalCraft(currentRecipe.productAsset.title);

		} else {
			GameController.instance.sound.PlayClick ();
		}

	}


}
