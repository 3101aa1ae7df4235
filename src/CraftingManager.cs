using UnityEngine;

/// <summary>
/// The Crafter NPC's crafting panel. It is the workbench panel with the Crafter's own recipe list:
/// listing, showing a recipe (product in hud.itemInfo, materials in this panel's itemInfo, which the
/// scene points at hud.craftInfo) and crafting are WorkBenchCraftingManager's; UI_CraftSlot is its slot.
/// </summary>
public class CraftingManager : WorkBenchCraftingManager {

	/// <summary>
	/// The weapon recipes, the tab the Crafter opens.
	/// </summary>
	public CraftingRecipeList weapons;

	public void Show() {
		ShowWeapons();
	}

	public void ShowWeapons() {
		Show(weapons);
	}
}
