/*
 * Storage-side slot for dragging items between a storage container and the inventory, sharing the
 * hover and selection indexes kept on the inventory UI. Pointer down on a filled slot starts a
 * drag and shows the item's info. Pointer up treats a short press on the same slot as a tap, ends
 * the drag outside any UI or where IsTrashingItemFromStorage reports true, moves the item to the
 * inventory or another storage slot, or else returns it. Every index is reset after release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MovementEffects;
using DG.Tweening;
using TMPro;

public class UI_ChestSlot : UI_InventorySlot {
    public override void Enter() {
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = slotIndex;
    }

    public override void Exit() {
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
    }

    /// <summary>
    /// Clears every hover and selection index so a leftover from an earlier drag cannot redirect
    /// this one; the pointer is over this slot, as a release without leaving it is a tap.
    /// </summary>
    public override void Down() {
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = slotIndex;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
        GameController.instance.hud.inventory.selling = false;
        
        // An empty slot starts no drag, so Up then only resets the indexes.
        if (GameController.instance.hud.storage.Items(slotIndex).asset != null) {
            GameController.instance.sound.PlayClick();
            moving = true;
            Timing.RunCoroutine(_Moving());
            GameController.instance.hud.inventory.ShowItemInfo(slotIndex, false, true);
        }
    }
    
    public override void Up() {
        if (moving) {
            moving = false;
            // A release over the same slot in under 0.2 seconds counts as a tap: the item image is
            // shown again and nothing moves.
            if (GameController.instance.hud.inventory.hoveringOverStorageSlotIndex == slotIndex && heldTime < 0.2f) {
                itemImage.enabled = true;
                GameController.instance.sound.PlayClick();
                HideDragging();
            } else if (!EventSystem.current.IsPointerOverGameObject()) {
                HideDragging();
            } else if (GameController.instance.hud.inventory.IsTrashingItemFromStorage(slotIndex)) {
                HideDragging();
            } else if (!GameController.instance.hud.inventory.MoveItemToInventory(slotIndex) && !GameController.instance.hud.inventory.MoveItemFromStoreToStore(slotIndex)) {
                ReturnToStartingPosition();
            } else {
                GameController.instance.sound.PlayClick();
                HideDragging();
            }
            heldTime = 0f;
        }
        
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
        GameController.instance.hud.inventory.selling = false;
    }
}
