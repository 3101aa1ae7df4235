using UnityEngine;

/// <summary>
/// Craft slot that, when its info is shown, marks itself selected and opens its recipe in the
/// workbench at its slot index.
/// </summary>
public class UI_WorkbenchCraftSlot : UI_CraftSlot {
	public override void ShowInfo() {
		gameObject.SetActive(true);
		GameController.instance.sound.PlayClick();
		selected.gameObject.SetActive(true);
		GameController.instance.hud.workbench.ShowCraft(recipe, slotIndex);
	}
}
