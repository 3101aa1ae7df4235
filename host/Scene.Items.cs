using UnityEngine;
using UnityEngine.UI;

/// <summary>The items' parts of the scene: the inventory's drop targets, the combine slots in their order,
/// the combo book's list, the status icons, the tooltip's material rows, and in town the furnace, the egg
/// hatchery, a chest that needs no key and an iron rock.</summary>
public static partial class Scene
{
    static partial void ItemParts(GameController game)
    {
        HudController hud = game.hud;
        // Drop targets no field names: the trash and the split box beside the slots, the sell box.
        DropTarget(hud.inventory.transform, "trash", typeof(UI_Trash));
        DropTarget(hud.inventory.transform, "split", typeof(UI_Split));
        DropTarget(hud.sellScreen.mainContainer.transform, "sellSlot", typeof(UI_SellSlot));
        // The open box's slots sit in its unlocked panel.
        hud.storage.actualList.SetParent(hud.storage.unlockedPanel.transform, false);

        // A combine slot's index is its sibling index: the two inputs, the third, the product, the scroll.
        CombineController combine = hud.combine;
        var combineSlots = new GameObject("slots").transform;
        combineSlots.SetParent(combine.mainContainer.transform, false);
        var product = new GameObject("product").AddComponent<UI_CombineSlot>();
        product.image = combine.productImg;
        combine.productImg.transform.SetParent(product.transform, false);
        foreach (UI_CombineSlot slot in new[] { combine.slot1, combine.slot2, combine.slotS, product, combine.scrollSlot })
            slot.transform.SetParent(combineSlots, false);
        combine.failAsset = AssetLoader.Load<ItemAsset>("ash");
        // The combo book's recipe list opens over the game, not inside the combine panel.
        combine.combineListContainer.transform.SetParent(hud.gameUI.transform, false);
        Under(combine.combineListContainer, combine.combineListTitle, combine.combineActualList);

        TownItems(game);

        // A status icon per UnitStatus, in the enum's order, hidden until the status is had.
        Children<Image>(hud.status.statusContainer, 4, (icon, i) =>
        {
            icon.sprite = Sprite.Blank(((UnitStatus)i).ToString());
            icon.gameObject.SetActive(false);
        });

        // A recipe's tooltip has three material rows.
        foreach (UI_ItemInfo info in new[] { hud.itemInfo, hud.craftInfo })
        {
            Array(info, "matsText", 3);
            Array(info, "matsImage", 3);
        }
    }

    /// <summary>The town's machines, chests and resource nodes.</summary>
    static void TownItems(GameController game)
    {
        Transform town = game.town.transform;
        // A machine shows its product in a bubble (child 1, the product's picture its first child),
        // looks idle or working, and keeps its job under its own save tag.
        Machine("furnace", "smelting", "&tag=furnace");
        Machine("hatchery", "hatching", "&tag=hatchery");
        Spawn(town, "furnace", 42).GetComponent<Furnace>().saveTag = "&tag=townFurnace";
        Spawn(town, "hatchery", 44).GetComponent<Furnace>().saveTag = "&tag=townHatchery";

        // A chest opens with an animation; beside the locked one stands one that needs no key.
        AssetLoader.Load<ItemAsset>("lockedChest").prefab.AddComponent<Animator>();
        town.GetComponentInChildren<LockedChest>(true).gameObject.AddComponent<Animator>();
        Spawn(town, "lockedChest", 36);

        // The town's trees and rocks stand in a zone of their own (the town's, id -1), through which
        // their hits and drops go, with their full hit points.
        Spawn(town, "ironRock", 38);
        var nodes = new GameObject("nodes");
        nodes.transform.SetParent(town, false);
        nodes.AddComponent<PhotonView>();
        var zone = nodes.AddComponent<Zone>();
        zone.zoneAsset = AssetLoader.Load<ZoneAsset>("town");
        foreach (Resource node in town.GetComponentsInChildren<Resource>(true))
        {
            node.transform.SetParent(nodes.transform, false);
            node.myZone = zone;
            node.currentHp = node.itemAsset.maxhp;
        }
    }

    static void Machine(string item, string recipes, string saveTag)
    {
        var furnace = AssetLoader.Load<ItemAsset>(item).prefab.GetComponent<Furnace>();
        furnace.receipes = AssetLoader.Load<CraftTimerAssetList>(recipes);
        furnace.saveTag = saveTag;
        furnace.spriteVariants = new[] { Sprite.Blank(item), Sprite.Blank(item + "Working") };
        new GameObject("shadow").transform.SetParent(furnace.transform, false);
        var bubble = new GameObject("bubble");
        bubble.transform.SetParent(furnace.transform, false);
        var product = new GameObject("product");
        product.transform.SetParent(bubble.transform, false);
        product.AddComponent<SpriteRenderer>();
    }

    static void DropTarget(Transform parent, string name, System.Type kind)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent(kind);
    }
}
