using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>What the shops, gem packs, ads and the gift spinner need in the scene.</summary>
public static partial class Scene
{
    static partial void ShopParts(GameController game)
    {
        HudController hud = game.hud;
        // The shop's selected entry is set when a player picks one; the scene holds none.
        Share(hud.shop, "buyAsset", null);
        // A keeper with nothing to sell buys: he opens the sell screen.
        Npc(game.town.transform, typeof(StoreKeeper), "Trader", 16);

        // The premium shop: each tab's panel holds its list; the goods tabs share the confirm panel.
        UI_IAP iap = hud.uiIap;
        Under(iap.gemsPanel, iap.list);
        Under(iap.itemsPanel, iap.itemiapList);
        Under(iap.cardsPanel, iap.equipItemiapList);
        Under(iap.helmPanel, iap.helmItemiapList);
        Under(iap.armorPanel, iap.armorItemiapList);
        Under(iap.shieldPanel, iap.shieldItemiapList);
        Under(iap.confirmPanel, iap.confirmTitle, iap.confirmDesc, iap.confirmButton, iap.confirmStats_Dmg, iap.confirmStats_Def,
            iap.confirmStats_MATk, iap.confirmStats_Hp, iap.confirmStats_Mp, iap.confirmStats_Sta);
        // Each build is a new run of the program, which starts with no store (PPPP keeps it in static fields).
        foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(PPPP).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        // The ad chest is spawned when one is due; the scene holds none.
        UnityEngine.Object.DestroyImmediate(game.adPromo.currentChest);
        game.adPromo.currentChest = null;
        game.town.otherEntry.localPosition = new Vector3(-3, 0, 0);
        var adChest = game.adPromo.adChest.prefab.GetComponent<AdChest>();
        adChest.textMesh.transform.SetParent(adChest.text.transform, false);
        adChest.gameObject.AddComponent<Animator>();

        // The main menu offers an ad for gems.
        Under(Get<GameObject>(hud.menu, "mainMenu"), hud.adForGemButton);

        // The rewarded-ad service the game finds by type.
        var ads = new GameObject("AdManager");
        ads.transform.SetParent(game.transform, false);
        ads.AddComponent<AdManager>();
        SceneLoader.Fill(ads);

        // The gift wheel: twelve slots, each with its picture, and four preset gift sets.
        UI_GiftSpinner spinner = hud.giftSpinner;
        Array(spinner, "giftImages", 12);
        spinner.giftImages[0].transform.parent.SetParent(spinner.spinner, false);
        spinner.giftContainers = spinner.giftImages.Select(i => i.transform).ToArray();
        spinner.gifts1 = Gifts("apple", "wood", "stone", "coinCurrency", "bread", "coal", "apple", "wood", "stone", "coinCurrency", "bread", "combineScroll");
        spinner.gifts2 = Gifts("coinCurrency", "ironOre", "apple", "coinCurrency", "ironBar", "wood", "coinCurrency", "ironOre", "apple", "coinCurrency", "bread", "monsterEgg");
        spinner.gifts3 = Gifts("bread", "coal", "ironOre", "apple", "coinCurrency", "stone", "bread", "coal", "ironOre", "apple", "coinCurrency", "key");
        spinner.gifts4 = Gifts("wood", "apple", "coinCurrency", "stone", "ironBar", "bread", "wood", "apple", "coinCurrency", "stone", "combineScroll", "survivalCurrency");
    }

    static ItemAsset[] Gifts(params string[] items)
    {
        return items.Select(n => AssetLoader.Load<ItemAsset>(n)).ToArray();
    }
}
