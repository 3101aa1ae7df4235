/*
 * Plays item features as a player would, through GameTest's host commands: dragging between
 * inventory, equipment, sell, trash and split slots, using held items, tooltips, crafting,
 * combining, the furnace, egg hatching, storage, chests, pickups and resource nodes. Each test
 * starts with NewGame, so the character starts in town with its starting items; several restart
 * with Start and Continue to check what was saved. Random outcomes are steered by seeding: Roll
 * for the 0..100 combine roll, rds.RDSRandom.Seed for loot tables. Every test ends by asserting
 * that EngineLoop recorded no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J09–J21 (shared/jobs.md): the items, driven as a player would from the host.</summary>
public class ItemsTests : GameTest
{
    /// <summary>
    /// Indices here are 0-based, while the UI_InventorySlot#n names in commands are 1-based, so
    /// Id(3) is the item on UI_InventorySlot#4.
    /// </summary>
    int Id(int slot)
    {
        return Inv.InventorySlotItemId(slot);
    }

    /// <summary>Takes the item of a hotbar key in hand (the inventory closed), then the switch cools down.</summary>
    void Hold(int key)
    {
        // Hotbar key 0 is UI_InventorySlot#1; the one-second wait lets the item-switch cooldown
        // run out before the next action.
        Pick(key + 1);
        Run("wait 1");
    }

    /// <summary>Seeds the random draw so that the next roll of 0..100 is under the rate or not.</summary>
    static void Roll(int rate, bool under)
    {
        // Tries seeds from 0 upwards until the first draw lands on the wanted side of the rate.
        for (int seed = 0; ; seed++)
        {
            Random.InitState(seed);
            // Random.Range with int bounds excludes the upper one, so the draw is 0..100. With
            // rate 0 and under true, or rate 101 and under false, no seed can match and the loop
            // never ends.
            if ((Random.Range(0, 101) < rate) == under)
            {
                // Re-seeding rewinds the generator, so the game's next Range(0, 101) repeats the
                // draw just tested; this only steers the game if that is its next draw from
                // UnityEngine.Random.
                Random.InitState(seed);
                return;
            }
        }
    }

    /// <summary>The n-th thing in town of exactly that kind.</summary>
    T Town<T>(int n = 0) where T : Component
    {
        // Only components of exactly type T count, not subclasses; n counts in the order
        // GetComponentsInChildren returns them, and ElementAt throws when n or fewer are found.
        return game.town.GetComponentsInChildren<T>().Where(c => c.GetType() == typeof(T)).ElementAt(n);
    }

    ItemDrop[] ActiveDrops()
    {
        // Drops whose object is inactive in the hierarchy are left out.
        return Object.FindObjectsOfType<ItemDrop>().Where(d => d.gameObject.activeInHierarchy).ToArray();
    }

    /// <summary>Drops out for less than the second before they can be looted.</summary>
    int FreshDrops()
    {
        // A drop's collider stays disabled until it can be looted, so counting disabled colliders
        // counts the fresh drops.
        return ActiveDrops().Count(d => !d.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void DragAndDropMovesSplitsSellsTrashesAndDropsItems()
    {
        // The new character holds the wood sword (id 30), the axe, the pickaxe and the apple (id
        // 50) on hotbar indices 0 to 3.
        NewGame();
        Run("HudController.ShowInventory true");
        // Onto another slot, and back onto the hotbar's last key.
        Drag("UI_InventorySlot#4", "UI_InventorySlot#8");
        // Dropped on an empty slot, the apple moves there and index 3 is left empty.
        Assert.Equal(new[] { -1, 50 }, new[] { Id(3), Id(7) });
        Drag("UI_InventorySlot#8", "UI_InventorySlot#5");
        Assert.Equal(50, Id(4));
        Assert.Equal("apple", game.hud.inventory.hotKeySlots.GetChild(4).GetComponent<UI_InventorySlot>().itemImage.sprite.name);

        Give("wood", 7);
        // The 7 wood on index 3 are split: 4 stay and 3 go to index 5, the first empty slot, since
        // index 4 holds the apple.
        Drag("UI_InventorySlot#4", "UI_Split");
        Assert.Equal(new[] { 4, 3 }, new[] { Inv.InventorySlotItemQty(3), Inv.InventorySlotItemQty(5) });

        // The axe on index 1 is trashed; the combo book (id 81) then takes that free slot, but the
        // trash refuses it.
        Drag("UI_InventorySlot#2", "UI_Trash");
        Assert.Equal(-1, Id(1));
        Give("comboBook");
        Drag("UI_InventorySlot#2", "UI_Trash");
        Assert.Contains(Definitions.kCantDropText, Screen());
        Assert.Equal(81, Id(1));

        Run("HudController.ShowInventory false");
        Run("HudController.ShowSell");
        // Selling the apple from index 4 leaves item id 1 in that slot.
        Drag("UI_InventorySlot#5", "UI_SellSlot");
        Assert.Equal(1, Id(4));
        // The wood sword can't be sold and stays on index 0.
        Drag("UI_InventorySlot#1", "UI_SellSlot");
        Assert.Contains(Definitions.kCantSellText, Screen());
        Assert.Equal(30, Id(0));

        // Released off the panels onto nothing: the item goes back to its slot.
        Run("pointer off");
        Run("UI_InventorySlot#1.Down");
        Run("UI_InventorySlot#1.Exit");
        Run("UI_InventorySlot#1.Up");
        Run("wait 0.5");
        Assert.Equal(30, Id(0));
        Assert.False(Inv.draggingItemImage.enabled);

        // A hotbar key dragged off the HUD drops its item into the world.
        Run("HudController.ShowInventory false");
        // With the inventory closed only the hotbar shows, so releasing off it puts the sword into
        // the world as an active ItemDrop.
        Run("UI_InventorySlot#1.Down");
        Run("UI_InventorySlot#1.Exit");
        Run("UI_InventorySlot#1.Up");
        Assert.Equal(-1, Id(0));
        Assert.Contains(Object.FindObjectsOfType<ItemDrop>(), d => d.gameObject.activeInHierarchy && d.itemAsset.name == "woodSword");
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GearIsEquippedInItsOwnSlotChangesTheStatsAndComesBackAfterARestart()
    {
        NewGame();
        Give("ironHelmet");
        Give("leatherArmor");
        Give("regenRing");
        Run("HudController.ShowInventory true");
        // Equipment slot 1 refuses the armor (id 40), which stays on index 5.
        Drag("UI_InventorySlot#6", "UI_EquipementSlot#1");
        Assert.Equal(40, Id(5));   // armor is no hat
        // The helmet goes to equipment slot 1, the armor to 2 and the ring to 4; on screen
        // UI_EquipementSlot#4 is named UI_EquipementSlot_3, so the # number is 1-based and the
        // name's suffix 0-based.
        Drag("UI_InventorySlot#5", "UI_EquipementSlot#1");
        Drag("UI_InventorySlot#6", "UI_EquipementSlot#2");
        Drag("UI_InventorySlot#7", "UI_EquipementSlot#4");
        Assert.Equal(new[] { -1, -1, -1 }, new[] { Id(4), Id(5), Id(6) });
        // The three items raise MaxHP from the base 10 shown on the HUD to 13 and add 3 defense,
        // while current HP stays at 10.
        Assert.Equal(13, game.player.Stats.MaxHP);
        Assert.Equal(3, game.player.Stats.ExtraDefenseValue);
        Run("HudController.ShowInventory false");
        Assert.Contains("gameHUD/hp/text: 10/13", Screen());
        Run("wait 5.5");   // the ring heals 1 HP every 5 s
        Assert.Contains("gameHUD/hp/text: 11/13", Screen());
        // Equipping leaves the weapon alone: key 0 still gives the wood sword in hand.
        Hold(0);
        Assert.Equal("woodSword", game.player.EquippedWeapon.name);

        // The restart builds a new scene from the saved slot, so the maximum and the worn ring
        // have to come back from the save.
        Start();
        Continue();
        Assert.Equal(13, game.player.Stats.MaxHP);
        Run("HudController.ShowInventory true");
        Assert.Contains("equipmentSlots/UI_EquipementSlot_3/itemImage: [regenRing]", Screen());
        // Taken off onto an inventory slot, the bonus goes.
        Drag("UI_EquipementSlot#1", "UI_InventorySlot#10");
        // The helmet (id 41) lands on index 9 and MaxHP falls from 13 to 12, so the helmet's bonus
        // was 1 HP.
        Assert.Equal(41, Id(9));
        Assert.Equal(12, game.player.Stats.MaxHP);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheHeldItemIsEatenPlacedOrRead()
    {
        NewGame();
        Give("poisonMushroom");
        // The starting items fill indices 0 to 3, so each given item lands on index 4 and is held
        // with key 4; attacking with food in hand eats it.
        Hold(4);
        Run("PlayerController.Attack");
        Assert.Equal(-1, Id(4));
        Assert.Contains("statusContainer/Image_1: [Poison]", Screen());
        Run("wait 4");   // 1 HP every 2 s
        Give("antidote");
        Hold(4);
        int hp = game.player.Stats.currentHP;
        Run("PlayerController.Attack");
        // The antidote gives back 1 HP and clears the poison from both the stats and the status
        // bar.
        Assert.Equal(hp + 1, game.player.Stats.currentHP);
        Assert.False(game.player.Stats.HasStatus(UnitStatus.Poison));
        Assert.DoesNotContain("[Poison]", Screen());

        // In town nothing can be placed.
        Give("spikeTrap", 2);
        Hold(4);
        Run("PlayerController.Attack");
        Assert.Contains(Definitions.kCantDropText, Screen());
        // After the refusal both traps stay in the slot.
        Assert.Equal(2, Inv.InventorySlotItemQty(4));

        Give("comboBook");
        Run("HudController.ShowInventory true");
        // Moving the book onto index 3 lets Hold(3) take it in hand; using it opens only its own
        // recipe list, with the 80% recipe.
        Drag("UI_InventorySlot#6", "UI_InventorySlot#4");
        Run("HudController.ShowInventory false");
        Hold(3);
        Run("PlayerController.Attack");
        string screen = Screen();
        Assert.Contains("combineListContainer/combineListTitle: Combo Book", screen);
        Assert.Contains("combineListPrefab(Clone)/chance: 80%", screen);
        Assert.DoesNotContain("chance: 30%", screen);   // the advanced book's recipe
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TooltipsShowAnItemsStatsAndARecipesMaterials()
    {
        NewGame();
        Give("ironSword");
        Run("HudController.ShowInventory true");
        // A press and release on the same slot, with no move in between, opens the item info:
        // title, description and the melee attack string.
        Run("UI_InventorySlot#5.Down");
        Run("UI_InventorySlot#5.Up");
        string screen = Screen();
        Assert.Contains("itemInfo/title: Iron Sword", screen);
        Assert.Contains("itemInfo/desc: A solid blade.", screen);
        Assert.Contains("itemInfo/damageText: <sprite=0>" + Item("ironSword").MeleeAttack, screen);

        Run("HudController.ShowInventory false");
        Run("HudController.ShowInventory true");
        Run("HudController.ShowCrafting");
        // UI_CraftSlot#4 holds the iron sword's recipe; each material gets one text line indexed
        // from 0, so two materials give only matsText_0 and matsText_1.
        Run("UI_CraftSlot#4.ShowInfo");
        screen = Screen();
        Assert.Contains("itemInfo/title: Iron Sword", screen);
        Assert.Contains("craftInfo/matsText/matsText_0: Iron Bar - 3", screen);
        Assert.Contains("craftInfo/matsText/matsText_1: Wood - 1", screen);
        Assert.DoesNotContain("matsText_2", screen);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheCrafterMakesARecipeOnlyFromAllItsMaterials()
    {
        NewGame();
        // Swinging at the crafter opens its crafting panel.
        SwingAt(game.town.GetComponentInChildren<Crafter>());
        Run("UI_CraftSlot#4.ShowInfo");
        Assert.Contains("itemInfo/title: Iron Sword", Screen());
        Give("ironBar", 2);
        Give("wood");
        Run("CraftingManager.Craft");
        // Two of the three iron bars are not enough, and nothing is taken.
        Assert.Contains(Definitions.kMissingMaterialsText, Screen());
        Assert.True(Inv.HaveItems(Item("ironBar").id, 2) && Inv.HaveItems(Item("wood").id, 1));

        Give("ironBar");
        Run("CraftingManager.Craft");
        // With all materials held, crafting takes exactly the recipe's 3 bars and 1 wood, leaving
        // none.
        Assert.True(Inv.HaveItems(Item("ironSword").id, 1));
        Assert.False(Inv.HaveItems(Item("ironBar").id, 1) || Inv.HaveItems(Item("wood").id, 1));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void APlacedWorkbenchCraftsWhenTheProductFitsAndTheMaterialsAreThere()
    {
        NewGame();
        Give("workbench");
        Give("wood", 2);
        Give("stone");
        // After SurvivalZoneController.Init true the held workbench can be placed, which town
        // refuses.
        Run("SurvivalZoneController.Init true");
        Hold(4);
        Run("PlayerController.Attack");
        Assert.Equal(-1, Id(4));
        Run("wait 1");
        Run("PlayerController.Attack");   // the empty hand uses the bench
        Run("UI_WorkbenchCraftSlot#1.ShowInfo");
        Assert.Contains("itemInfo/title: Spike Trap", Screen());
        // With 2 wood and only 1 stone the spike trap recipe is short, and nothing is taken.
        Run("WorkBenchCraftingManager#2.Craft");
        Assert.Contains(Definitions.kMissingMaterialsText, Screen());
        Assert.True(Inv.HaveItems(Item("wood").id, 2));

        Give("stone");
        // The 19 helmets fill every free slot, so the product would have nowhere to go; the craft
        // is refused before any material is taken.
        Give("ironHelmet", 19);
        Run("WorkBenchCraftingManager#2.Craft");
        Assert.Contains(Definitions.kInventoryFullText, Screen());
        Assert.True(Inv.HaveItems(Item("stone").id, 2));

        // Trashing the helmet on UI_InventorySlot#8 frees one slot, enough for the two traps.
        Drag("UI_InventorySlot#8", "UI_Trash");
        Run("WorkBenchCraftingManager#2.Craft");
        Assert.True(Inv.HaveItems(Item("spikeTrap").id, 2));
        Assert.False(Inv.HaveItems(Item("wood").id, 1) || Inv.HaveItems(Item("stone").id, 1));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CombiningGivesTheProductAtItsRateOrAshes()
    {
        NewGame();
        Give("ironBar", 2);
        Give("combineScroll");
        Run("HudController.ShowInventory true");
        Run("HudController.ShowCombine");
        // The iron bar and the apple fill the two ingredient slots; the scroll then goes into slot
        // 4 and adds 35 to the 50% rate.
        Drag("UI_InventorySlot#5", "UI_CombineSlot#1");
        Drag("UI_InventorySlot#4", "UI_CombineSlot#2");
        Assert.Contains("combine/mainContainer/title: Ring of Regeneration", Screen());
        Assert.Contains("combine/mainContainer/success: Success: 50%", Screen());
        Drag("UI_InventorySlot#6", "UI_CombineSlot#4");
        Assert.Contains("success: Success: 50% <color=green>(+35)</color>", Screen());

        // The roll (0..100) must stay under the rate: 85 with the scroll, 50 without.
        Roll(85, false);
        // Roll(85, false) forces a draw of 85 or more, so the combine fails: the apple, the scroll
        // and one of the two iron bars are used up and ash is given.
        Run("CombineController.Combine");
        Run("wait 1");
        Assert.Contains(Definitions.kCombineFailed, Screen());
        Assert.True(Inv.HaveItems(Item("ash").id, 1));
        Assert.False(Inv.HaveItems(Item("apple").id, 1) || Inv.HaveItems(Item("combineScroll").id, 1));
        Assert.Equal(1, Inv.InventorySlotItemQty(4));

        Give("apple");
        Drag("UI_InventorySlot#6", "UI_CombineSlot#2");
        // With no scroll the rate is back to 50, and Roll(50, true) makes the draw succeed, giving
        // the ring.
        Roll(50, true);
        Run("CombineController.Combine");
        Run("wait 1");
        Assert.True(Inv.HaveItems(Item("regenRing").id, 1));
        Assert.False(Inv.HaveItems(Item("ironBar").id, 1) || Inv.HaveItems(Item("apple").id, 1));

        // From the book: its bonus shows, and what isn't held is missing.
        Run("HudController.ShowInventory false");
        // The book's row fills the slots from its recipe and shows its own +50 bonus; with no iron
        // bar held, Combine names the missing item and gives nothing.
        Run("HudController.ShowComboBook 1");
        Run("UI_RecipeCombinationRow.Use");
        Assert.Contains("success: Success: 50% <color=green>(+50)</color>", Screen());
        Run("CombineController.Combine");
        Assert.Contains("Missing item - Iron Bar", Screen());
        Assert.True(Inv.HaveItems(Item("regenRing").id, 1));

        // Closed and opened again while it shakes: nothing is given or taken; then the book on empty slots.
        Give("ironBar");
        Give("apple");
        Run("CombineController.Combine");
        // Reopening the inventory and the combine panel while the combine shakes cancels it: after
        // the wait both materials are still held and no second ring appears.
        Run("HudController.ShowInventory true");
        Run("HudController.ShowInventory true");
        Run("HudController.ShowCombine");
        Run("wait 1");
        Assert.True(Inv.HaveItems(Item("ironBar").id, 1) && Inv.HaveItems(Item("apple").id, 1));
        Assert.False(Inv.HaveItems(Item("regenRing").id, 2));
        // Using the book on empty slots must not raise tween errors.
        Run("CombineController.UsingBook");
        Assert.Empty(DG.Tweening.DOTween.Errors);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheFurnaceSmeltsOverTimeAndKeepsItsJobOverARestart()
    {
        NewGame();
        // The furnace is looked up again after each restart, because Start builds a new scene.
        var furnace = Town<Furnace>();
        Give("ironOre", 2);
        Hold(4);
        SwingAt(furnace);
        // Two ores without coal are refused, and nothing is taken.
        Assert.Contains(Definitions.kMissingMaterialsText, Screen());
        Assert.True(Inv.HaveItems(Item("ironOre").id, 2));

        Give("coal");
        SwingAt(furnace);
        Assert.False(Inv.HaveItems(Item("ironOre").id, 1) || Inv.HaveItems(Item("coal").id, 1));
        // The running job is saved under the townFurnace tag in the character's save.
        Assert.True(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=townFurnace"));

        // After a restart the unconfirmed clock makes it wait its fixed 600 s.
        Start();
        Continue();
        furnace = Town<Furnace>();
        Run("wait 60");
        // Child 1 shows while a product waits to be taken: it is hidden at 60 s and shown at 605
        // s, past the fixed 600 s.
        Assert.False(furnace.transform.GetChild(1).gameObject.activeSelf);
        Run("wait 545");
        Assert.True(furnace.transform.GetChild(1).gameObject.activeSelf);
        SwingAt(furnace);
        Assert.True(Inv.HaveItems(Item("ironBar").id, 1));
        Assert.False(furnace.transform.GetChild(1).gameObject.activeSelf);
        // Taking the bar ends the job and deletes its save.
        Assert.False(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=townFurnace"));

        // With the server's time known and an honest clock, a restart waits only what is left of its 30 s.
        ServerCheck.UPDATED = true;
        ServerCheck.TS = Helpers.ConvertToUnixTimestamp(System.DateTime.UtcNow);
        Give("ironOre", 2);
        Give("coal");
        // This time the bake is started directly by command.
        Run("Furnace.BakeItem ironOre");
        Start();
        Continue();
        Run("wait 35");
        // ServerCheck's fields are static and survive Start, so UPDATED is set back before the
        // last asserts.
        ServerCheck.UPDATED = false;
        Assert.True(Town<Furnace>().transform.GetChild(1).gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnEggHatchesIntoAnItemOfItsTable()
    {
        NewGame();
        var hatchery = Town<EggHatcher>();
        Hold(0);
        // With no egg in hand, a hit on the hatchery only names what it needs.
        SwingAt(hatchery);
        Assert.Contains("You need Monster Egg", Screen());

        // Two eggs: with these seeded draws the first hatches a puppy, the second raw meat.
        rds.RDSRandom.Seed(3);
        Give("monsterEgg", 2);
        Hold(4);
        // The first swing puts an egg in; after 61 s the next swing takes the product, and the one
        // after that puts in the second egg.
        SwingAt(hatchery);
        Run("wait 61");
        SwingAt(hatchery);
        Assert.True(Inv.HaveItems(Item("puppy").id, 1));
        SwingAt(hatchery);
        Assert.False(Inv.HaveItems(Item("monsterEgg").id, 1));
        Run("wait 61");
        SwingAt(hatchery);
        Assert.True(Inv.HaveItems(Item("rawMeat").id, 1));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StorageKeepsItemsOverARestartAndOpensBoxesForGems()
    {
        NewGame();
        // Swinging at the storage keeper opens storage, and the apple on index 3 goes to chest
        // slot 1.
        SwingAt(game.town.GetComponentInChildren<StorageKeeper>());
        Drag("UI_InventorySlot#4", "UI_ChestSlot#1");
        Assert.Equal(-1, Id(3));

        Start();
        Continue();
        SwingAt(game.town.GetComponentInChildren<StorageKeeper>());
        // After the restart the apple shows again in the loaded box's first slot, Slot_0.
        Assert.Contains("actualList/Slot_0/itemImage: [apple]", Screen());
        Drag("UI_ChestSlot#1", "UI_InventorySlot#10");
        Assert.Equal(50, Id(9));
        Assert.Null(game.hud.storage.Items(0).asset);

        Run("Storage.LoadBox 1");
        Run("Storage.UnlockBox");
        // Box 1 starts locked: with no gems nothing opens, and unlocking with 6 gems leaves 1, so
        // it costs 5.
        Assert.Contains(Definitions.kNotEnoughtGems, Screen());
        Assert.False(game.hud.storage.unlockedPanel.activeSelf);
        game.goods.AddGem(6);
        Run("Storage.UnlockBox");
        Assert.True(game.hud.storage.unlockedPanel.activeSelf);
        Assert.Equal(1, game.goods.Gems);

        // A slot of box one, cleared by its index among all the boxes' slots.
        Drag("UI_InventorySlot#10", "UI_ChestSlot#1");
        // Clearing overall index 5 empties Items(0) of the loaded box one, so box one's slots
        // start at 5 among all the boxes' slots.
        Run("Storage.ClearExactSlot 5");
        Assert.Null(game.hud.storage.Items(0).asset);
        Assert.DoesNotContain("actualList/Slot_0/itemImage", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AChestOpensWithAHitOrWithItsKey()
    {
        NewGame();
        var locked = Town<LockedChest>();
        Hold(0);
        // Without the key in hand, a hit only names what is needed.
        SwingAt(locked);
        Assert.Contains("You need Key", Screen());
        Give("key");
        Hold(4);
        SwingAt(locked);
        Run("wait 0.3");   // the loot is out, not yet lootable
        Assert.False(Inv.HaveItems(Item("key").id, 1));
        // The key is used up, and the chest throws out 3 drops that are still fresh 0.3 s later.
        Assert.Equal(3, FreshDrops());

        // With the sword in hand, loot picked up on the way goes to a free slot, not into the hand
        // (which would start the switch cooldown and refuse the swing).
        Hold(0);
        SwingAt(Town<LockedChest>(1));
        Run("wait 0.3");
        // The second chest's loot count comes from its draw and lies between 1 and 5.
        Assert.InRange(FreshDrops(), 1, 5);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DropsAndGemsArePickedUpUnlessTheInventoryIsFull()
    {
        NewGame();
        Vector3 spot = game.player.transform.position + new Vector3(3, 0, 0);
        // Both drops land 3 units right of the player, who stays away until they can be looted and
        // then steps onto them.
        game.dropManager.DropItem(spot, 0, 200, Item("gem"), 4, -1, true);
        game.dropManager.DropItem(spot, 0, 200, Item("ironBar"), 2, -1, true);
        Run("wait 2");
        game.player.transform.position = spot;
        Run("wait 1");
        // Gems go to the goods balance, not the inventory.
        Assert.Equal(4, game.goods.Gems);
        Assert.True(Inv.HaveItems(Item("ironBar").id, 2));
        Assert.Empty(ActiveDrops());

        // Twenty helmets fill the remaining slots, so the wood is refused with the full text and
        // stays on the ground.
        Give("ironHelmet", 20);
        game.player.transform.position = spot - new Vector3(3, 0, 0);
        game.dropManager.DropItem(spot, 0, 200, Item("wood"), 1, -1, true);
        Run("wait 2");
        game.player.transform.position = spot;
        Run("wait 1");
        Assert.Contains(Definitions.kInventoryFullText, Screen());
        Assert.Single(ActiveDrops());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheRightToolBreaksANodeForItsLoot()
    {
        NewGame();
        Hold(2);   // the pickaxe is too weak for iron
        SwingAt(Town<Resource>(2));
        Assert.Contains(Definitions.kNeedBetterEquipement, Screen());

        // The axe is the wrong kind of tool for a rock: the swing takes nothing off it.
        var rock = Town<Resource>(1);
        Hold(1);
        SwingAt(rock);
        // The rock's hit points stay at its item's maxhp.
        Assert.Equal(rock.itemAsset.maxhp, rock.currentHp);

        var tree = Town<Resource>();
        // Three axe hits break the tree.
        for (int i = 0; i < 3; i++)
        {
            SwingAt(tree);
        }
        Run("wait 0.3");   // faded out; the loot is not yet lootable
        Assert.False(tree.gameObject.activeInHierarchy);
        Assert.InRange(FreshDrops(), 1, 2);
        Assert.Empty(EngineLoop.Errors);
    }
}
