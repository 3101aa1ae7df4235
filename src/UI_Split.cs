/*
 * Drop target that marks the split area as hovered with InventoryManager.SPLIT while the pointer
 * is over it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Split : MonoBehaviour {
	public virtual void Enter() {
		GameController.instance.hud.inventory.hoveringOverSlotIndex = InventoryManager.SPLIT;
	}

	public virtual void Exit() {
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}
}
