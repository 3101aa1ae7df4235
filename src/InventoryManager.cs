using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's 25 slots (the first five are the hotbar), the equipment slots, and every move of an
/// item between them, the storage, the combine panel, the sell screen, the trash and the world.
/// The slot widgets only mark what is pressed and hovered (selectedSlotIndex, the hovering indices,
/// selling); the rules are here. Slot index = sibling index under its container.
/// </summary>
public class InventoryManager : MonoBehaviour
{
	private const int SLOTS = 25;
	/// <summary>Hover index of the trash (UI_Trash) and of the split target (UI_Split).</summary>
	public const int TRASH = -99;
	public const int SPLIT = -999;

	public Transform inventorySlots;
	public Transform hotKeySlots;
	public Transform equipmentSlots;
	public UndiscardableItemAssetList undiscardable;

	public Image draggingItemImage;
	public Transform draggingItemImageTransform;

	public int selectedSlotIndex = -1;
	public int hoveringOverSlotIndex = -1;
	public int hoveringOverStorageSlotIndex = -1;
	public int hoveringOverEquipementSlotIndex = -1;
	public int hoveringOverCombineSlotIndex = -1;
	public bool selling;

	private InventoryItem[] items;
	private UI_InventorySlot[] slots;
	private UI_InventorySlot[] hotKeys;
	private UI_EquipementSlot[] equipment;
	/// <summary>The hotbar slot whose item the player holds (-1: empty hands).</summary>
	private int heldSlot = -1;
	/// <summary>
	/// The character slot whose items the slots hold (Load or ForceSave; -1: none), so that a Save
	/// never writes them over another character's file, or an empty inventory over this one's.
	/// </summary>
	private int loadedSlot = -1;

	void Awake()
	{
		items = new InventoryItem[SLOTS];
		for (int i = 0; i < SLOTS; i++)
		{
			items[i] = new InventoryItem();
		}

		slots = inventorySlots.GetComponentsInChildren<UI_InventorySlot>(true);
		hotKeys = hotKeySlots.GetComponentsInChildren<UI_InventorySlot>(true);
		equipment = equipmentSlots.GetComponentsInChildren<UI_EquipementSlot>(true);

		draggingItemImageTransform = draggingItemImage.transform;
		draggingItemImage.enabled = false;
	}

	string SavePath
	{
		// Example: player slot 1 saves under tag "inventory_pSlot1".
		get { return Definitions.m_CharacterSavePath + "&tag=inventory_pSlot" + GameController.instance.playerSlot; }
	}

	PlayerController Player
	{
		get { return GameController.instance.player; }
	}

	public bool Opened
	{
		get { return GameController.instance.hud.inventoryHUD.activeInHierarchy; }
	}

	#region Slots
	/// <summary>
	/// Equipment and rings never stack; anything else stacks up to its stackSize.
	/// </summary>
	static int StackSize(ItemAsset asset)
	{
		return (asset.Equipment || asset.Ring) ? 1 : Mathf.Max(1, asset.stackSize);
	}

	/// <summary>
	/// Puts quantity of asset in the item; no asset or no quantity empties it (asset id -1).
	/// </summary>
	static void Set(InventoryItem item, ItemAsset asset, int quantity)
	{
		if (asset == null || quantity <= 0)
		{
			asset = null;
			quantity = 0;
		}
		item.asset = asset;
		item.assetId = asset == null ? -1 : asset.id;
		item.quantity = quantity;
		item.useQty = quantity;
	}

	/// <summary>
	/// Moves from's stack onto to: onto the same item it tops that stack up (the rest stays behind),
	/// otherwise the two swap.
	/// </summary>
	static void Transfer(InventoryItem from, InventoryItem to)
	{
		ItemAsset asset = from.asset;
		int quantity = from.Quantity;

		if (to.asset != null && to.asset == asset)
		{
			int moved = Mathf.Min(quantity, StackSize(asset) - to.Quantity);
			if (moved > 0)
			{
				Set(to, asset, to.Quantity + moved);
				Set(from, asset, quantity - moved);
			}
			return;
		}

		Set(from, to.asset, to.Quantity);
		Set(to, asset, quantity);
	}

	/// <summary>
	/// Shows slot i, mirrors it on the hotbar, and keeps the held item in step with its hotbar slot.
	/// </summary>
	void UpdateSlot(int i)
	{
		if (i < slots.Length)
		{
			slots[i].UpdateSlot(items[i].Sprite, items[i].Quantity);
		}
		UpdateHotKey(i);

		if (i == heldSlot && Player != null && Player.EquippedWeapon != items[i].asset)
		{
			Player.EquipItem(ItemType.Weapons, items[i].asset, i);
		}
	}

	public void UpdateHotKey(int slot)
	{
		if (slot < hotKeys.Length)
		{
			hotKeys[slot].UpdateSlot(items[slot].Sprite, items[slot].Quantity);
		}
	}

	int FirstEmptySlot()
	{
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset == null)
			{
				return i;
			}
		}
		return -1;
	}

	bool Undiscardable(ItemAsset asset)
	{
		return undiscardable.ContainsItem(asset);
	}

	public int InventorySlotItemId(int slot)
	{
		return items[slot].assetId;
	}

	public int InventorySlotItemQty(int slot)
	{
		return items[slot].Quantity;
	}
	#endregion

	#region Adding and removing
	/// <summary>
	/// Adds quantity of item, first onto its stacks, then into empty slots. Nothing is added unless all
	/// of it fits; the caller shows kInventoryFullText on false.
	/// </summary>
	public bool AddToInventory(ItemAsset item, int quantity = 1, bool save = true)
	{
		if (item == null)
		{
			return false;
		}

		int stack = StackSize(item);
		int room = 0;
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset == null)
			{
				room += stack;
			}
			else if (items[i].asset == item)
			{
				room += Mathf.Max(0, stack - items[i].Quantity);
			}
		}
		if (room < quantity)
		{
			return false;
		}

		// Two passes: the item's own stacks fill up before an empty slot is taken.
		for (int pass = 0; pass < 2 && quantity > 0; pass++)
		{
			for (int i = 0; i < SLOTS && quantity > 0; i++)
			{
				bool fits = pass == 0 ? items[i].asset == item : items[i].asset == null;
				if (fits && items[i].Quantity < stack)
				{
					int added = Mathf.Min(quantity, stack - items[i].Quantity);
					Set(items[i], item, items[i].Quantity + added);
					quantity -= added;
					UpdateSlot(i);
				}
			}
		}

		if (save)
		{
			Save();
		}
		return true;
	}

	/// <summary>
	/// A slot where quantity more of item fits: one of its stacks, else an empty slot, else -1.
	/// </summary>
	public int GetSameOrEmptySlot(ItemAsset item, int quantity)
	{
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset == item && items[i].Quantity + quantity <= StackSize(item))
			{
				return i;
			}
		}
		return FirstEmptySlot();
	}

	/// <summary>
	/// At least count slots are empty.
	/// </summary>
	public bool EmptySlotsOver(int count)
	{
		return FreeSlots() >= count;
	}

	/// <summary>
	/// At most count slots hold something (item-limited zones let in only players carrying few).
	/// </summary>
	public bool ItemCountUnder(int count)
	{
		return SLOTS - FreeSlots() <= count;
	}

	int FreeSlots()
	{
		int empty = 0;
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset == null)
			{
				empty++;
			}
		}
		return empty;
	}

	/// <summary>
	/// All slots together hold at least quantity of the item.
	/// </summary>
	public bool HaveItems(int itemId, int quantity)
	{
		int count = 0;
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset != null && items[i].assetId == itemId)
			{
				count += items[i].Quantity;
			}
		}
		return count >= quantity;
	}

	/// <summary>
	/// The first slot holding at least quantity of the item, or -1.
	/// </summary>
	public int SlotIndexWithItemQuantity(int itemId, int quantity)
	{
		for (int i = 0; i < SLOTS; i++)
		{
			if (items[i].asset != null && items[i].assetId == itemId && items[i].Quantity >= quantity)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Takes quantity of the item from the slots in order, and only if that many are held. Returns
	/// whether any of the item is left afterwards (false: none left, or there weren't enough).
	/// </summary>
	public bool RemoveItems(int itemId, int quantity)
	{
		if (!HaveItems(itemId, quantity))
		{
			return false;
		}

		for (int i = 0; i < SLOTS && quantity > 0; i++)
		{
			if (items[i].asset != null && items[i].assetId == itemId)
			{
				int taken = Mathf.Min(quantity, items[i].Quantity);
				Set(items[i], items[i].asset, items[i].Quantity - taken);
				quantity -= taken;
				UpdateSlot(i);
			}
		}

		Save();
		return HaveItems(itemId, 1);
	}

	/// <summary>
	/// The held item was used up (food): one less in its hotbar slot.
	/// </summary>
	public void UseEquipped()
	{
		if (heldSlot == -1 || items[heldSlot].asset == null)
		{
			return;
		}
		Set(items[heldSlot], items[heldSlot].asset, items[heldSlot].Quantity - 1);
		UpdateSlot(heldSlot);
		Save();
	}
	#endregion

	#region Pressing and dragging
	/// <summary>
	/// A press on a slot. A hotbar key makes its item the held one (an empty key empties the hands,
	/// not while the last switch is still cooling down); an inventory slot shows its item's info.
	/// The drag starts only from a slot that holds an item.
	/// </summary>
	public bool DownSlot(int slot, bool isHotKey)
	{
		if (isHotKey && slot != heldSlot)
		{
			if (Player != null && Player.SwitchWeaponDelay)
			{
				return false;
			}
			Hold(slot);
		}

		if (items[slot].asset == null)
		{
			return false;
		}

		selectedSlotIndex = slot;
		if (!isHotKey)
		{
			ShowItemInfo(slot, false);
		}
		return true;
	}

	void Hold(int slot)
	{
		heldSlot = slot;
		for (int i = 0; i < hotKeys.Length; i++)
		{
			hotKeys[i].Select(i == slot);
		}
		if (Player != null)
		{
			Player.EquipItem(ItemType.Weapons, items[slot].asset, slot);
		}
	}

	/// <summary>
	/// Shows the pressed item's info; for an inventory slot the open sell screen shows what the stack
	/// sells for and the open trade panel takes it as the offer.
	/// </summary>
	public void ShowItemInfo(int slot, bool fromEquip, bool fromStorage = false)
	{
		HudController hud = GameController.instance.hud;
		ItemAsset asset;

		if (fromEquip)
		{
			asset = equipment[slot].ItemAsset;
		}
		else if (fromStorage)
		{
			asset = hud.storage.Items(slot).asset;
			hud.storage.SelectSlot(slot, true);
		}
		else
		{
			asset = items[slot].asset;
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].Select(i == slot);
			}

			if (asset != null && hud.sellScreen.Active)
			{
				hud.sellScreen.SetPrice(asset.sellable ? asset.sellPrice * items[slot].Quantity : 0);
			}
			if (asset != null && hud.trade.Active)
			{
				hud.trade.SetItem(asset, items[slot].Quantity);
			}
		}

		if (asset != null)
		{
			hud.itemInfo.Show(asset);
		}
	}

	/// <summary>
	/// The inventory panel closed: no drag, selection or info is left over.
	/// </summary>
	public void Close()
	{
		selectedSlotIndex = -1;
		hoveringOverSlotIndex = -1;
		hoveringOverStorageSlotIndex = -1;
		hoveringOverEquipementSlotIndex = -1;
		hoveringOverCombineSlotIndex = -1;
		selling = false;
		draggingItemImage.enabled = false;
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].Select(false);
		}
		GameController.instance.hud.itemInfo.Close();
	}
	#endregion

	#region Drops from an inventory slot
	/// <summary>
	/// Dropped on the trash with something in it; an undiscardable item is refused with a message.
	/// </summary>
	bool Trashable(ItemAsset asset)
	{
		if (hoveringOverSlotIndex != TRASH || asset == null)
		{
			return false;
		}
		if (Undiscardable(asset))
		{
			GameController.instance.hud.message.Show(Definitions.kCantDropText, true);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Dropped on the trash: the stack is destroyed, unless it is undiscardable.
	/// </summary>
	public bool IsTrashingItem(int slot)
	{
		if (!Trashable(items[slot].asset))
		{
			return false;
		}

		Set(items[slot], null, 0);
		UpdateSlot(slot);
		Save();
		return true;
	}

	/// <summary>
	/// Dropped on another inventory slot (merge or swap), or on the split target: half the stack goes
	/// to the first empty slot.
	/// </summary>
	public bool MoveItemFrom(int slot)
	{
		int target = hoveringOverSlotIndex;

		if (target == SPLIT)
		{
			return SplitSlot(slot);
		}
		if (target < 0 || target >= SLOTS || target == slot)
		{
			return false;
		}

		Transfer(items[slot], items[target]);
		UpdateSlot(slot);
		UpdateSlot(target);
		Save();
		return true;
	}

	bool SplitSlot(int slot)
	{
		int quantity = items[slot].Quantity;
		if (quantity < 2)
		{
			GameController.instance.hud.message.Show(Definitions.kSelectToSplit, true);
			return true;
		}

		int empty = FirstEmptySlot();
		if (empty == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			return true;
		}

		Set(items[empty], items[slot].asset, quantity / 2);
		Set(items[slot], items[slot].asset, quantity - quantity / 2);
		UpdateSlot(slot);
		UpdateSlot(empty);
		Save();
		return true;
	}

	/// <summary>
	/// Dropped on a storage slot of the open box: merge or swap.
	/// </summary>
	public bool MoveItemToStorage(int slot)
	{
		int target = hoveringOverStorageSlotIndex;
		if (target < 0)
		{
			return false;
		}

		Storage storage = GameController.instance.hud.storage;
		Transfer(items[slot], storage.Items(target));
		UpdateSlot(slot);
		Save();
		storage.UpdateSlot(target);
		return true;
	}

	/// <summary>
	/// Dropped on an equipment slot that takes the item's type: it is worn and what was worn there
	/// comes back into its inventory slot.
	/// </summary>
	public bool MoveItemToEquip(int slot)
	{
		int target = hoveringOverEquipementSlotIndex;
		if (target < 0 || target >= equipment.Length)
		{
			return false;
		}

		UI_EquipementSlot equip = equipment[target];
		ItemAsset asset = items[slot].asset;
		if (!equip.Equip(asset))
		{
			return false;
		}

		InventoryItem worn = equip.InventoryItem;
		ItemAsset old = worn.asset;

		Set(worn, asset, 1);
		equip.UpdateSlot(asset.sprite);
		equip.Save();

		Set(items[slot], old, 1);
		UpdateSlot(slot);
		Save();

		if (Player != null)
		{
			Player.EquipItem(equip.slotType, asset, target);
		}
		return true;
	}

	/// <summary>
	/// Dropped on the open sell screen: the stack goes for sellPrice each, paid in the item list's
	/// currency.
	/// </summary>
	public bool SellItem(int slot)
	{
		ItemAsset asset = items[slot].asset;
		if (!selling || asset == null)
		{
			return false;
		}
		if (!asset.sellable)
		{
			GameController.instance.hud.message.Show(Definitions.kCantSellText, true);
			return false;
		}

		int quantity = items[slot].Quantity;
		Set(items[slot], null, 0);
		// The sold stack's slot is free for the coins; if they still don't fit, the sale is undone.
		if (!AddToInventory(GameController.instance.itemList.currency, asset.sellPrice * quantity, false))
		{
			Set(items[slot], asset, quantity);
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			return false;
		}

		UpdateSlot(slot);
		Save();
		GameController.instance.sound.PlaySfx(Sfx.sell);
		GameController.instance.hud.sellScreen.SetPrice(0);
		return true;
	}

	/// <summary>
	/// A storage slot's item dropped on an inventory slot: merge or swap.
	/// </summary>
	public bool MoveItemToInventory(int slot)
	{
		int target = hoveringOverSlotIndex;
		if (target < 0 || target >= SLOTS)
		{
			return false;
		}

		Storage storage = GameController.instance.hud.storage;
		Transfer(storage.Items(slot), items[target]);
		UpdateSlot(target);
		Save();
		storage.UpdateSlot(slot);
		return true;
	}

	/// <summary>
	/// Dropped on a slot of the open combine panel: the item is put there (it is taken only when the
	/// combine succeeds).
	/// </summary>
	public bool AddToCombine(int slot)
	{
		if (hoveringOverCombineSlotIndex < 0)
		{
			return false;
		}

		GameController.instance.hud.combine.AddToCombine(hoveringOverCombineSlotIndex, items[slot].asset);
		return true;
	}

	/// <summary>
	/// The pressed hotbar item dragged off the HUD: dropped into the world in front of the player, if
	/// it may be given away (discardable).
	/// </summary>
	public bool DropSlotItem()
	{
		int slot = selectedSlotIndex;
		if (slot < 0 || items[slot].asset == null)
		{
			return false;
		}

		ItemAsset asset = items[slot].asset;
		if (!asset.discardable)
		{
			GameController.instance.hud.message.Show(Definitions.kCantDropText, true);
			return false;
		}

		GameController.instance.dropManager.DropItem(Player.Position, Player.Left ? -150 : 150, 200, asset, items[slot].Quantity, GameController.instance.map.myCurrentZone, false);
		Set(items[slot], null, 0);
		UpdateSlot(slot);
		Save();
		return true;
	}

	/// <summary>
	/// Sets one of the slot's placeable item down in the world (only inside a zone).
	/// </summary>
	public void PlaceSlot(int slot, Vector3 position, bool left)
	{
		ItemAsset asset = items[slot].asset;
		if (asset == null)
		{
			return;
		}
		if (!asset.placeable || GameController.instance.map.myCurrentZone == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kCantDropText, true);
			return;
		}

		GameController.instance.dropManager.PlaceItem(position, asset, GameController.instance.map.myCurrentZone, left);
		Set(items[slot], asset, items[slot].Quantity - 1);
		UpdateSlot(slot);
		Save();
	}
	#endregion

	#region Drops from equipment and storage
	/// <summary>
	/// Worn gear dragged onto the inventory: into the hovered slot if it is empty, else the first empty
	/// one; with none free it stays worn.
	/// </summary>
	public bool MoveEquipToInventory(int slot)
	{
		UI_EquipementSlot equip = equipment[slot];
		ItemAsset asset = equip.InventoryItem.asset;
		if (asset == null)
		{
			return false;
		}

		int target = hoveringOverSlotIndex;
		if (target < 0 || target >= SLOTS || items[target].asset != null)
		{
			target = FirstEmptySlot();
		}
		if (target == -1)
		{
			GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			return false;
		}

		Set(items[target], asset, 1);
		UpdateSlot(target);
		Save();
		TakeOff(equip);
		return true;
	}

	public bool IsTrashingItemFromEquip(int slot)
	{
		UI_EquipementSlot equip = equipment[slot];
		if (!Trashable(equip.InventoryItem.asset))
		{
			return false;
		}

		TakeOff(equip);
		return true;
	}

	void TakeOff(UI_EquipementSlot equip)
	{
		equip.ClearSlot();
		equip.Save();
		if (Player != null)
		{
			Player.EquipItem(equip.slotType, null, equip.slotIndex);
		}
	}

	public bool IsTrashingItemFromStorage(int slot)
	{
		Storage storage = GameController.instance.hud.storage;
		if (!Trashable(storage.Items(slot).asset))
		{
			return false;
		}

		storage.ClearSlot(slot);
		storage.UpdateSlot(slot);
		return true;
	}

	/// <summary>
	/// A storage slot dropped on another slot of the same box: merge or swap.
	/// </summary>
	public bool MoveItemFromStoreToStore(int slot)
	{
		int target = hoveringOverStorageSlotIndex;
		if (target < 0 || target == slot)
		{
			return false;
		}

		Storage storage = GameController.instance.hud.storage;
		Transfer(storage.Items(slot), storage.Items(target));
		storage.UpdateSlot(slot, false);
		storage.UpdateSlot(target);
		return true;
	}
	#endregion

	#region Save
	/// <summary>
	/// Saves the slots as the current character's, if they were loaded for it.
	/// </summary>
	public void Save()
	{
		if (loadedSlot == GameController.instance.playerSlot)
		{
			ForceSave();
		}
	}

	/// <summary>
	/// Saves the slots as the current character's, loaded or not (a new character's first save).
	/// </summary>
	public void ForceSave()
	{
		loadedSlot = GameController.instance.playerSlot;
		for (int i = 0; i < SLOTS; i++)
		{
			items[i].quantity = items[i].Quantity;
		}
		ES2.Save(items, SavePath);
	}

	/// <summary>
	/// The current character's slots; ids -1 and 0 and ids the item list doesn't know load empty. The
	/// hands start empty.
	/// </summary>
	public void Load()
	{
		InventoryItem[] saved = ES2.Exists(SavePath) ? ES2.LoadArray<InventoryItem>(SavePath) : new InventoryItem[0];

		heldSlot = -1;
		for (int i = 0; i < hotKeys.Length; i++)
		{
			hotKeys[i].Select(false);
		}

		for (int i = 0; i < SLOTS; i++)
		{
			ItemAsset asset = null;
			int quantity = 0;
			if (i < saved.Length && saved[i].assetId != -1 && saved[i].assetId != 0)
			{
				asset = GameController.instance.itemList.Item(saved[i].assetId);
				quantity = saved[i].quantity;
			}
			Set(items[i], asset, quantity);
			UpdateSlot(i);
		}
		loadedSlot = GameController.instance.playerSlot;
	}

	public void LoadEquipment()
	{
		for (int i = 0; i < equipment.Length; i++)
		{
			equipment[i].Load();
		}
	}

	/// <summary>
	/// Empties the slots (a new character starts from nothing).
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < SLOTS; i++)
		{
			Set(items[i], null, 0);
			UpdateSlot(i);
		}
	}

	/// <summary>
	/// Empties the equipment slots and saves them empty for the current character.
	/// </summary>
	public void ClearEquipped()
	{
		for (int i = 0; i < equipment.Length; i++)
		{
			equipment[i].ClearSlot();
			equipment[i].Save();
		}
	}

	/// <summary>
	/// Removes the current character's slots from the save; its equipment is saved empty.
	/// </summary>
	public void Delete()
	{
		ES2.Delete(SavePath);
		if (loadedSlot == GameController.instance.playerSlot)
		{
			loadedSlot = -1;
		}
		ClearEquipped();
	}
	#endregion
}
