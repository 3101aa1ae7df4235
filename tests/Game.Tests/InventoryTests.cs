using UnityEngine;
using Xunit;

/// <summary>
/// The inventory rules: stacking and a full inventory, materials across slots, storage stacks and the
/// save of a character slot.
/// </summary>
public class InventoryTests : GameTest
{
    readonly InventoryManager inv;
    readonly ItemAsset wood, hat, sword, coin;

    // At the menu, before any character's items are loaded, with items of small stacks in the item list.
    public InventoryTests()
    {
        wood = Item(101, "wood", ItemType.Null, 10);
        hat = Item(102, "hat", ItemType.Hat, 99);
        sword = Item(103, "sword", ItemType.Weapon, 99);
        coin = Item(104, "coin", ItemType.Null, 9999);
        game.itemList.items = new[] { wood, hat, sword, coin };
        game.itemList.currency = coin;
        game.playerSlot = 1;
        inv = game.hud.inventory;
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
    public void ItemsMoveToStorageAndBack()
    {
        Storage storage = game.hud.storage;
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
        game.playerSlot = 2;
        inv.Load();
        Assert.False(inv.HaveItems(wood.id, 1));

        // Slot 2's items are never saved over slot 1's before slot 1 is loaded again.
        game.playerSlot = 1;
        inv.AddToInventory(coin, 3);
        inv.Load();
        Assert.True(inv.HaveItems(wood.id, 12));
        Assert.False(inv.HaveItems(coin.id, 1));

        // Deleting the character slot removes its items.
        inv.Delete();
        inv.Load();
        Assert.False(inv.HaveItems(wood.id, 1));
    }
}
