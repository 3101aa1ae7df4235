/*
 * Drop target that marks the trash area as hovered with InventoryManager.TRASH while the pointer
 * is over it.
 */
using UnityEngine;

public class UI_Trash : MonoBehaviour {
	public virtual void Enter() {
		GameController.instance.hud.inventory.hoveringOverSlotIndex = InventoryManager.TRASH;
	}

	public virtual void Exit() {
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}
}
