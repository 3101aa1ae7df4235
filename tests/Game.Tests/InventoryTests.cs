using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The inventory rules: stacking and a full inventory, materials across slots, equipment, storage,
/// the save of a character slot, and crafting with and without the materials.
/// </summary>
public class InventoryTests : IDisposable
{
    readonly string dir;
    readonly GameController gc;
    readonly InventoryManager inv;
    readonly ItemAsset wood, hat, sword, coin;

    public InventoryTests()
    {
        EngineLoop.Reset();
        dir = Path.Combine(Path.GetTempPath(), "invtests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;

        wood = Item(101, "wood", ItemType.Null, 10);
        hat = Item(102, "hat", ItemType.Hat, 99);
        sword = Item(103, "sword", ItemType.Weapon, 99);
        coin = Item(104, "coin", ItemType.Null, 9999);

        gc = new GameObject("GameController").AddComponent<GameController>();
        gc.itemList = ScriptableObject.CreateInstance<ItemAssetList>();
        gc.itemList.items = new[] { wood, hat, sword, coin };
        gc.itemList.currency = coin;
        gc.playerSlot = 1;
        gc.lang = Part<LanguageController>("lang", true);
        gc.sound = Part<SoundController>("sound", true);
        gc.social = Part<SocialController>("social", false);

        GameObject hud = new GameObject("hud");
        hud.SetActive(false);
        gc.hud = hud.AddComponent<HudController>();
        gc.hud.inventoryHUD = new GameObject("inventoryHUD");
        gc.hud.message = Part<UI_Message>("message", true);
        gc.hud.itemInfo = Info(Part<UI_ItemInfo>("itemInfo", false));
        gc.hud.inventory = inv = Inventory();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(dir, true);
    }

    static ItemAsset Item(int id, string title, ItemType type, int stackSize)
    {
        ItemAsset item = ScriptableObject.CreateInstance<ItemAsset>();
        item.id = id;
        item.name = item.title = title;
        item.type = type;
        item.stackSize = stackSize;
        item.sprite = Sprite.Blank(title);
        return item;
    }

    // An object with its inspector fields filled, activated (Awake runs) or not.
    static T Part<T>(string name, bool active) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T part = go.AddComponent<T>();
        SceneLoader.Fill(go);
        go.SetActive(active);
        return part;
    }

    // The item info panel has three material rows.
    static UI_ItemInfo Info(UI_ItemInfo info)
    {
        info.matsText = new[] { Child<TextMeshProUGUI>(info), Child<TextMeshProUGUI>(info), Child<TextMeshProUGUI>(info) };
        info.matsImage = new[] { Child<Image>(info), Child<Image>(info), Child<Image>(info) };
        return info;
    }

    static T Child<T>(Component parent) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // 25 slots, the 5 hotbar keys, a hat and an armor slot.
    static InventoryManager Inventory()
    {
        GameObject root = new GameObject("inventory");
        root.SetActive(false);
        InventoryManager inventory = root.AddComponent<InventoryManager>();
        SceneLoader.Fill(root);
        inventory.undiscardable = ScriptableObject.CreateInstance<UndiscardableItemAssetList>();
        inventory.undiscardable.items = new ItemAsset[0];

        for (int i = 0; i < 25; i++)
        {
            Child<UI_InventorySlot>(inventory.inventorySlots).isHotKey = false;
        }
        for (int i = 0; i < 5; i++)
        {
            Child<UI_InventorySlot>(inventory.hotKeySlots);
        }
        Child<UI_EquipementSlot>(inventory.equipmentSlots).slotType = ItemType.Hats;
        Child<UI_EquipementSlot>(inventory.equipmentSlots).slotType = ItemType.Armor;
        SceneLoader.Fill(root);
        root.SetActive(true);
        return inventory;
    }

    UI_EquipementSlot Equipment(int i)
    {
        return inv.equipmentSlots.GetChild(i).GetComponent<UI_EquipementSlot>();
    }

    Storage NewStorage()
    {
        GameObject root = new GameObject("storage");
        root.SetActive(false);
        Storage storage = root.AddComponent<Storage>();
        SceneLoader.Fill(root);

        GameObject prefab = new GameObject("chestSlot");
        prefab.SetActive(false);
        prefab.AddComponent<UI_ChestSlot>().isStorage = true;
        SceneLoader.Fill(prefab);
        storage.storageSlotPrefab = prefab;
        storage.boxButtons = new Image[6];
        for (int i = 0; i < 6; i++)
        {
            storage.boxButtons[i] = Child<Image>(storage);
        }

        root.SetActive(true);
        return gc.hud.storage = storage;
    }

    string LastMessage()
    {
        UI_MessageItem[] shown = gc.hud.message.container.GetComponentsInChildren<UI_MessageItem>();
        return shown.Length == 0 ? null : shown[shown.Length - 1].text.text;
    }

    [Fact]
    public void ItemsStackUpToStackSizeAndAFullInventoryTakesNothing()
    {
        Assert.True(inv.AddToInventory(wood, 25));
        Assert.Equal(new[] { 10, 10, 5 }, new[] { inv.InventorySlotItemQty(0), inv.InventorySlotItemQty(1), inv.InventorySlotItemQty(2) });
        // The open stack fills before an empty slot is taken, and gear never stacks.
        Assert.True(inv.AddToInventory(wood, 5));
        Assert.Equal(10, inv.InventorySlotItemQty(2));
        Assert.True(inv.AddToInventory(hat, 2));
        Assert.Equal(hat.id, inv.InventorySlotItemId(4));
        Assert.Equal(1, inv.InventorySlotItemQty(4));

        // 20 slots are left: 200 wood fit, 201 don't, and a refused add changes nothing.
        Assert.True(inv.EmptySlotsOver(20));
        Assert.False(inv.EmptySlotsOver(21));
        Assert.False(inv.AddToInventory(wood, 201));
        Assert.Equal(0, inv.InventorySlotItemQty(5));
        Assert.True(inv.AddToInventory(wood, 200));

        Assert.False(inv.EmptySlotsOver(1));
        Assert.Equal(-1, inv.GetSameOrEmptySlot(wood, 1));
        Assert.False(inv.AddToInventory(coin, 1));
        Assert.False(inv.ItemCountUnder(24));
        Assert.True(inv.ItemCountUnder(25));
    }

    [Fact]
    public void MaterialsAreCountedAndTakenAcrossSlots()
    {
        inv.AddToInventory(wood, 8);
        inv.AddToInventory(sword, 1);
        inv.AddToInventory(wood, 7);   // tops slot 0 up to 10, 5 go to slot 2

        Assert.True(inv.HaveItems(wood.id, 15));
        Assert.False(inv.HaveItems(wood.id, 16));
        Assert.Equal(0, inv.SlotIndexWithItemQuantity(wood.id, 10));
        Assert.Equal(1, inv.SlotIndexWithItemQuantity(sword.id, 1));
        Assert.Equal(-1, inv.SlotIndexWithItemQuantity(wood.id, 11));

        // Too few: nothing is taken.
        Assert.False(inv.RemoveItems(wood.id, 16));
        Assert.True(inv.HaveItems(wood.id, 15));

        // Taken in slot order; the result tells whether any is left.
        Assert.True(inv.RemoveItems(wood.id, 12));
        Assert.Equal(-1, inv.InventorySlotItemId(0));
        Assert.Equal(3, inv.InventorySlotItemQty(2));
        Assert.False(inv.RemoveItems(wood.id, 3));
        Assert.False(inv.HaveItems(wood.id, 1));
        Assert.Equal(sword.id, inv.InventorySlotItemId(1));
    }

    [Fact]
    public void GearIsWornOnlyInItsOwnSlotAndComesBackOff()
    {
        inv.AddToInventory(hat, 1);
        inv.AddToInventory(sword, 1);

        inv.hoveringOverEquipementSlotIndex = 0;
        Assert.False(inv.MoveItemToEquip(1));   // a sword is no hat
        Assert.True(inv.MoveItemToEquip(0));
        Assert.Equal(-1, inv.InventorySlotItemId(0));
        Assert.Equal(hat, Equipment(0).ItemAsset);
        // Worn gear is saved per equipment slot and character slot.
        Assert.Equal(hat.id, ES2.Load<InventoryItem>(Definitions.m_CharacterSavePath + "&tag=equipSlot_0_pSlot1").assetId);

        inv.hoveringOverEquipementSlotIndex = 1;
        Assert.False(inv.MoveItemToEquip(1));   // nor armor

        // Taken off into the hovered slot when it is free.
        inv.hoveringOverEquipementSlotIndex = -1;
        inv.hoveringOverSlotIndex = 7;
        Assert.True(inv.MoveEquipToInventory(0));
        Assert.Equal(hat.id, inv.InventorySlotItemId(7));
        Assert.Null(Equipment(0).ItemAsset);
        Assert.Equal(-1, ES2.Load<InventoryItem>(Definitions.m_CharacterSavePath + "&tag=equipSlot_0_pSlot1").assetId);
    }

    [Fact]
    public void ItemsMoveToStorageAndBack()
    {
        Storage storage = NewStorage();
        inv.Load();
        inv.AddToInventory(wood, 5);

        inv.hoveringOverStorageSlotIndex = 2;
        Assert.True(inv.MoveItemToStorage(0));
        Assert.Equal(-1, inv.InventorySlotItemId(0));
        Assert.Equal(wood, storage.Items(2).asset);
        Assert.Equal(5, storage.Items(2).Quantity);

        // Onto a storage slot holding the same item the stacks merge up to the stack size.
        inv.AddToInventory(wood, 8);
        Assert.True(inv.MoveItemToStorage(0));
        Assert.Equal(10, storage.Items(2).Quantity);
        Assert.Equal(3, inv.InventorySlotItemQty(0));

        inv.hoveringOverStorageSlotIndex = -1;
        inv.hoveringOverSlotIndex = 4;
        Assert.True(inv.MoveItemToInventory(2));
        Assert.Equal(10, inv.InventorySlotItemQty(4));
        Assert.Null(storage.Items(2).asset);

        // Both sides are saved.
        Assert.Equal(-1, ES2.LoadArray<InventoryItem>(Definitions.m_CharacterSavePath + "&tag=storage")[2].assetId);
    }

    [Fact]
    public void SlotsAreSavedPerCharacterSlotAndLoadedBack()
    {
        inv.Load();
        inv.AddToInventory(wood, 12);
        inv.AddToInventory(sword, 1);

        inv.Clear();
        Assert.Equal(-1, inv.InventorySlotItemId(0));
        inv.Load();
        Assert.Equal(new[] { wood.id, wood.id, sword.id }, new[] { inv.InventorySlotItemId(0), inv.InventorySlotItemId(1), inv.InventorySlotItemId(2) });
        Assert.Equal(2, inv.InventorySlotItemQty(1));

        // Another character slot has its own, empty inventory.
        gc.playerSlot = 2;
        inv.Load();
        Assert.False(inv.HaveItems(wood.id, 1));

        // Slot 2's items are never saved over slot 1's before slot 1 is loaded again.
        gc.playerSlot = 1;
        inv.AddToInventory(coin, 3);
        inv.Load();
        Assert.True(inv.HaveItems(wood.id, 12));
        Assert.False(inv.HaveItems(coin.id, 1));

        // Deleting the character slot removes its items.
        inv.Delete();
        inv.Load();
        Assert.False(inv.HaveItems(wood.id, 1));
    }

    [Fact]
    public void CraftingTakesTheMaterialsOnlyWhenAllAreThere()
    {
        CraftingManager crafting = Part<CraftingManager>("crafting", false);
        Info(crafting.GetComponentInChildren<UI_ItemInfo>(true));
        crafting.craftPrefab = new GameObject("craftSlot");
        crafting.craftPrefab.SetActive(false);
        crafting.craftPrefab.AddComponent<UI_CraftSlot>();
        SceneLoader.Fill(crafting.craftPrefab);
        crafting.gameObject.SetActive(true);
        gc.hud.crafting = crafting;

        ReceipesAsset recipe = ScriptableObject.CreateInstance<ReceipesAsset>();
        recipe.productAsset = sword;
        recipe.productQty = 1;
        recipe.receipes = new[] { new ReceipesAsset.ReceipeItem { itemAsset = wood, quantity = 3 } };
        crafting.weapons = ScriptableObject.CreateInstance<CraftingRecipeList>();
        crafting.weapons.receipes = new System.Collections.Generic.List<ReceipesAsset> { recipe };

        crafting.ShowWeapons();
        crafting.ShowCraft(recipe, 0);
        Assert.Equal("sword", gc.hud.itemInfo.title.text);

        inv.AddToInventory(wood, 2);
        crafting.Craft();
        Assert.Equal(Definitions.kMissingMaterialsText, LastMessage());
        Assert.True(inv.HaveItems(wood.id, 2));
        Assert.False(inv.HaveItems(sword.id, 1));

        inv.AddToInventory(wood, 2);
        crafting.Craft();
        Assert.True(inv.HaveItems(sword.id, 1));
        Assert.True(inv.HaveItems(wood.id, 1));
        Assert.False(inv.HaveItems(wood.id, 2));
    }
}
