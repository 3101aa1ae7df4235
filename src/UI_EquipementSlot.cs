/*
 * Manages one equipment slot. It loads and saves its item through ES2 under a key built from the
 * slot and player-slot numbers, and on every Load it tells the player what is equipped. Down
 * starts a coroutine that moves the shared dragging image with the pointer. Up then decides where
 * the drop went (back on this slot, off the UI, into the trash or into the inventory) and resets
 * every inventory hover index. Init is guarded, so Load can run before Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using MovementEffects;
using TMPro;

public class UI_EquipementSlot : MonoBehaviour
{
	public Image itemImage;
    public int slotIndex;
    public ItemType slotType;
    private Transform myTransform;
    private bool moving;
    private ItemAsset itemAsset;
    private bool inited;
    private string savePath;
    private InventoryItem item;

	void Awake ()
	{
        Init();
	}

    /// <summary>
    /// Guarded by inited so that both Awake and Load can call it; the slot index comes from the
    /// sibling position.
    /// </summary>
    private void Init()
    {
        if (inited) return;
        inited = true;
        myTransform = transform;
        slotIndex = myTransform.GetSiblingIndex();
        itemImage.enabled = false;
        item = new InventoryItem();
    }

    string SavePath
    {
        get
        {
            // Each slot index and player slot gets its own tag; for example, slot 2 with player
            // slot 1 gives equipSlot_2_pSlot1.
            return Definitions.m_CharacterSavePath + "&tag=equipSlot_" + slotIndex + "_pSlot" + GameController.instance.playerSlot;
        }
    }

	public void Load(){
        Init();
        if (ES2.Exists(SavePath))
        {     
            var loaded = ES2.Load<InventoryItem>(SavePath);
            // An asset id of -1 or 0 counts as an empty slot and clears it.
            if (loaded.assetId != -1 && loaded.assetId != 0 )
            {
				item.assetId = loaded.assetId;
				item.quantity = loaded.quantity;
				item.useQty = item.quantity;
                item.asset = GameController.instance.itemList.Item(item.assetId);
                itemAsset = item.asset;
                if (itemAsset != null)
                {
                    UpdateSlot(item.asset.sprite);
                }
            } else {
                ClearSlot();
            }
        }
		else {
            ClearSlot();
		}
		// Runs on every Load, so the player is also told about an empty slot, with a null asset.
		GameController.instance.player.EquipItem (slotType, itemAsset, slotIndex);
	}
    public void ClearSlot()
    {
        item.assetId = -1;
		item.asset = null;
		item.quantity = 0;
		item.useQty = 0;
        itemAsset = null;
        UpdateSlot(null);
    }

    public void Save()
    {
		// Copies the value reported by Quantity into the quantity field so the saved item carries
		// it.
		item.quantity = item.Quantity;
        ES2.Save(item, SavePath);
    }

    public ItemAsset ItemAsset
    {
        get { return itemAsset; }
    }

    public void Enter()
    {
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = slotIndex;
    }

    public void Exit()
    {
		GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        if (moving)
        {
        }
    }

    public void Up()
    {
        if (moving)
        { 
            moving = false;
			if (GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex == this.slotIndex) {
				itemImage.enabled = true;
				HideDragging ();
			} else if (!EventSystem.current.IsPointerOverGameObject ()) {
				HideDragging ();
			} else if (GameController.instance.hud.inventory.IsTrashingItemFromEquip(this.slotIndex)) {
				HideDragging ();
			} else if (!GameController.instance.hud.inventory.MoveEquipToInventory (this.slotIndex)) {
                ReturnToStartingPosition();
			} else {
				HideDragging ();
			}
        }
        // Every hover and selection index is reset to -1 and selling is turned off on each
        // release, whether or not a drag was running.
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
        GameController.instance.hud.inventory.selling = false;
    }

    public InventoryItem InventoryItem{
		get{return item;}
	}

    public T Property<T>(ItemProperty property)
    {
        if (itemAsset == null) return default(T);
        for (int i=0; i < itemAsset.ringProperties.Length; i++)
        {
            if (itemAsset.ringProperties[i] == property)
            {
            }
        }
        return default(T);
    }

    public void Down()
    {
        GameController.instance.hud.inventory.selectedSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverStorageSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverEquipementSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverCombineSlotIndex = -1;
        GameController.instance.hud.inventory.hoveringOverSlotIndex = -1;
        GameController.instance.hud.inventory.selling = false;

		// A drag starts only when the slot holds an item.
		if (this.item.asset != null)
        {            
            GameController.instance.sound.PlayClick();
            moving = true;
			Timing.RunCoroutine(_Moving());
			GameController.instance.hud.inventory.ShowItemInfo(slotIndex,true);
        }
    }

    private IEnumerator<float> _Moving ()
    {        
        GameController.instance.hud.inventory.draggingItemImage.sprite = itemImage.sprite;
        GameController.instance.hud.inventory.draggingItemImageTransform.position = myTransform.position;
		GameController.instance.hud.inventory.draggingItemImage.enabled = true;
        itemImage.enabled = false;
        // Outside an open inventory the coroutine stops after one setup pass, leaving moving true
        // until Up.
        if (!GameController.instance.hud.inventory.Opened) yield break;
        while (moving)
        {
            Vector3 pos = Input.mousePosition;
            pos.z = 0;
            GameController.instance.hud.inventory.draggingItemImageTransform.position = pos;
			yield return 0f;
        }
    }

	private void HideDragging(){
		GameController.instance.hud.inventory.draggingItemImage.enabled = false;
		if (itemImage.sprite == null) {
			itemImage.enabled = false;
		} else {
			itemImage.enabled = true;
		}
	}

    private void ReturnToStartingPosition()
    {
        // The dragging image tweens back over 0.25 seconds and is hidden only once the tween
        // completes.
        GameController.instance.hud.inventory.draggingItemImageTransform.DOMove(myTransform.position, 0.25f).OnComplete(HideDragging);
    }

    public void Unequip()
    {
        HideDragging();
        itemImage.enabled = false;
        itemAsset = null;
    }

    bool CanEquip(ItemType type)
    {
        // A slot typed Null accepts nothing; otherwise the item type must match exactly.
        if (slotType == ItemType.Null) return false;
        return type == slotType;
    }

    public bool Equip(ItemAsset itemAsset)
    {
        if (itemAsset == null || !CanEquip(itemAsset.type)) return false;
        this.itemAsset = itemAsset;
        return true;
    }

    public void UpdateSlot(Sprite image)
    {
        itemImage.sprite = image;
        // Visibility follows item.asset rather than the sprite passed in, so a sprite for an empty
        // item stays hidden.
        itemImage.enabled = item.asset != null;
    }

    void OnDisable()
    {
        // If the object is disabled mid-drag, the shared dragging image is hidden so it does not
        // stay on screen.
        if (moving)
        {
            HideDragging();
        }
    }
}
