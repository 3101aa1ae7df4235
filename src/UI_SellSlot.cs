/*
 * Pointer handlers for the sell drop area: entering clears the storage, equipment and combine
 * hover indices and sets selling, and releasing resets selling, the selection and every hover
 * index to -1.
 */
using UnityEngine;

public class UI_SellSlot : MonoBehaviour {
	public void Enter() {
		// The other hover targets are cleared so only the sell area counts as hovered.
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		GameController.instance.hud.inventory.selling = true;
	}

	public void Exit() {
		GameController.instance.hud.inventory.selling = false;
	}

	public void Down() {
	}

	public void Up() {
		GameController.instance.hud.inventory.selling = false;
		GameController.instance.hud.inventory.selectedSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
		GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
	}
}
