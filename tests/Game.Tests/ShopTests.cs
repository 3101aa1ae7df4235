/*
 * These tests check every way the game sells or grants goods. They cover the NPC shop and the
 * trader's sell screen, the premium shop's tabs, gem packs bought through Unity IAP (unpaid unless
 * TestPayNext is set), the sale banner, and three offers that wait for the server: the ad for
 * gems, the ad chest and the gift spinner, along with the rewarded-ad counter under them. The
 * helpers count items over the 25 inventory slots, read the newest HUD message, fill the
 * inventory, and search analytics events for logged text. ServerAnswered sets the static
 * ServerCheck fields, and Dispose resets them after each test.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// J33–J41 (shared/jobs.md): the NPC shop and the sell screen, the premium shop, gem packs and the sale
/// banner (billing stays unpaid), and the offers that wait for the server's time: the ad for gems, the
/// ad chest and the gift spinner, with the rewarded-ad service under them.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// ServerCheck's fields are static, so they are reset here before the base cleanup runs, or the
    /// next test would start with the server already answered.
    /// </summary>
    public override void Dispose()
    {
        ServerCheck.UPDATED = false;
        ServerCheck.TS = 0;
        base.Dispose();
    }

    /// <summary>
    /// Sums the quantities of each of the 25 slots holding the item's id. For example, stacks of 3
    /// and 2 give 5.
    /// </summary>
    int Count(string item)
    {
        int id = Item(item).id, n = 0;
        for (int i = 0; i < 25; i++) if (Inv.InventorySlotItemId(i) == id) n += Inv.InventorySlotItemQty(i);
        return n;
    }

    /// <summary>
    /// The newest message is the container's last child.
    /// </summary>
    string Message()
    {
        Transform box = game.hud.message.container;
        return box.GetChild(box.childCount - 1).GetComponent<UI_MessageItem>().text.text;
    }

    void FillInventory()
    {
        // AddToInventory returns false once nothing more fits. The loop relies on that to stop,
        // leaving the inventory full.
        while (Inv.AddToInventory(Item("axe"), 1, false)) { }
    }

    int Total()
    {
        int n = 0;
        for (int i = 0; i < 25; i++) n += Inv.InventorySlotItemQty(i);
        return n;
    }

    bool Logged(string text)
    {
        // True when any analytics event holds a string value containing the text. Events with a
        // null value are skipped.
        return Analytics.Events.Any(e => e.Value != null && e.Value.Values.Any(v => v is string && ((string)v).Contains(text)));
    }

    // The server's answer, as the offers read it: its time stamp is the device clock's (an honest clock).
    static void ServerAnswered()
    {
        ServerCheck.UPDATED = true;
        ServerCheck.TS = Helpers.ConvertToUnixTimestamp(DateTime.UtcNow);
    }

    [Fact]
    public void NpcShopSellsForCoinsGemsAndTokens()
    {
        NewGame();
        Run("StoreKeeper.Trade");
        Assert.Contains("Bread", Screen());
        Give("coinCurrency", 7);
        Run("Goods.AddGem 4");

        Run("UI_ShopSellItem#2.Buy");
        // Bread costs 5 coins: 7 − 5 = 2 left, too few for a second one.
        Run("ShopController.DoBuy");
        Assert.Equal(1, Count("bread"));
        Assert.Equal(2, Count("coinCurrency"));
        Run("ShopController.DoBuy");
        Assert.Equal(Definitions.kNotEnoughtCoins, Message());

        Run("UI_ShopSellItem#3.Buy");
        Run("ShopController.DoBuy");
        // The trap costs 3 gems: 4 − 3 = 1 left, too few for a second one.
        Assert.Equal(1, Count("spikeTrap"));
        Assert.Equal(1, game.goods.Gems);
        Run("ShopController.DoBuy");
        Assert.Equal(Definitions.kNotEnoughtGems, Message());

        Run("UI_ShopSellItem#4.Buy");
        Run("ShopController.DoBuy");
        Assert.Equal(Definitions.kNotEnoughToken, Message());
        Give("survivalCurrency", 20);
        // The ring costs 10 tokens: 20 − 10 = 10 left.
        Run("ShopController.DoBuy");
        Assert.Equal(1, Count("regenRing"));
        Assert.Equal(10, Count("survivalCurrency"));

        FillInventory();
        Run("ShopController.DoBuy");
        // With a full inventory the buy is refused, the tokens stay at 10, and the player is not
        // flagged as a cheater.
        Assert.Equal(Definitions.kInventoryFullText, Message());
        Assert.Equal(10, Count("survivalCurrency"));
        Assert.False(game.goods.Cheater);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TraderBuysSellableItemsForTheirPrice()
    {
        NewGame();
        // FindIndex is 0-based and the # index is 1-based, hence the + 1.
        int trader = Commands.ActiveComponents(typeof(StoreKeeper)).FindIndex(c => c.name == "Trader") + 1;
        Run("StoreKeeper#" + trader + ".Talk");
        Run("UI_InventorySlot#4.Down");
        // The apple's sell price is 1 coin. Dropping it on the sell slot swaps it for that coin.
        Assert.Contains("sellScreen/mainContainer/price: 1<sprite=4>", Screen());
        Run("UI_SellSlot.Enter");
        Run("UI_InventorySlot#4.Up");
        Assert.Equal(0, Count("apple"));
        Assert.Equal(1, Count("coinCurrency"));

        Drag("UI_InventorySlot#1", "UI_SellSlot");
        // The sword is not sellable, so it stays in the inventory and the can't-sell message
        // shows.
        Assert.Equal(Definitions.kCantSellText, Message());
        Assert.Equal(1, Count("woodSword"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PremiumShopSellsEachTabsGoods()
    {
        NewGame();
        Run("NpcIAP.Talk");
        Run("UI_IAP.ShowItems");
        Run("UI_IAPItemButton.Purchase");
        Run("click confirmButton");
        Assert.Equal(Definitions.kNotEnoughtGems, Message());
        // A failed gem purchase switches the shop to its gems panel.
        Assert.True(game.hud.uiIap.gemsPanel.activeSelf);

        Run("Goods.AddGem 15");
        Run("UI_IAP.ShowItems");
        Run("UI_IAPItemButton.Purchase");
        Run("click confirmButton");
        Assert.Equal(1, Count("combineScroll"));
        // The scroll costs 5 gems: 15 − 5 = 10. The helm then costs the remaining 10.
        Assert.Equal(10, game.goods.Gems);
        Run("UI_IAPItemButton#2.Purchase");
        Run("click confirmButton");
        Assert.Equal(Definitions.kNotEnoughToken, Message());
        Run("UI_IAPItemButton#3.Purchase");
        Run("click confirmButton");
        Assert.Equal(Definitions.kNotEnoughtCoins, Message());

        Run("UI_IAP.ShowHelm");
        Run("UI_IAPItemButton.Purchase");
        Run("click confirmButton");
        Assert.Equal(1, Count("ironHelmet"));
        Assert.Equal(0, game.goods.Gems);
        Run("UI_IAP.ShowCards");
        Assert.Contains("Elf Card", Screen());
        Run("UI_IAP.ShowShields");
        Assert.Contains("Wooden Shield", Screen());

        Run("UI_IAP.ShowArmor");
        Give("survivalCurrency", 5);
        FillInventory();
        Run("UI_IAPItemButton.Purchase");
        Run("click confirmButton");
        // With a full inventory the armor purchase is refused, and the 5 tokens are kept.
        Assert.Equal(Definitions.kInventoryFullText, Message());
        Assert.Equal(5, Count("survivalCurrency"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GemPacksStayUnpaidAndTheValidatorRefusesAPaidReceipt()
    {
        NewGame();
        Run("NpcIAP.Talk");
        // The gem shop lists five packs.
        Assert.Equal(5, Commands.ActiveComponents(typeof(UI_IAPButton)).Count);
        Run("UI_IAPButton.Purchase");
        // Unpaid, the purchase fails as PaymentDeclined and no gems are given.
        Assert.True(Logged("OnPurchaseFailed gg_2000 FailReason: PaymentDeclined"));
        Assert.Equal(0, game.goods.Gems);

        // TestPayNext pays the next purchase, but the validator rejects its receipt, so no gems
        // are given and Purchased() stays false.
        UnityPurchasing.TestPayNext = true;
        Run("UI_IAPButton#2.Purchase");
        Run("wait 1");
        Assert.True(Logged("Invalid Receipt:gg_10000"));
        Assert.Equal(0, game.goods.Gems);
        Assert.False(game.goods.Purchased());

        Run("PPPP.RestorePurchases");
        Assert.True(Logged("RestorePurchases FAIL. Not supported on this platform."));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SaleBannerShowsItsDealForThreeDays()
    {
        NewGame();
        // The banner's hours, matched as 71 or 72, count down from three days.
        Assert.Matches("salePromo/text: Special deal! 150<sprite=6> for - - 7[12] hours left.", Screen());
        Run("SalePromo.Buy");
        Assert.True(Logged("OnPurchaseFailed gg_promo"));
        Assert.Equal(0, game.goods.Gems);

        // With the stored promosale time an hour in the past, the banner is gone after a restart.
        PlayerPrefs.SetFloat("promosale", (float)Helpers.ConvertToUnixTimestamp(DateTime.UtcNow.AddHours(-1)));
        PlayerPrefs.Save();
        Start();
        Assert.DoesNotContain("salePromo", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AdForGemsWaitsForTheServerAndPaysOncePerFourHours()
    {
        Run("UI_Menu.MainMenu");
        // Before the server answers, the ad-for-gems button stays hidden.
        Assert.False(game.hud.adForGemButton.activeSelf);

        ServerAnswered();
        Run("UI_Menu.MainMenu");
        Assert.True(game.hud.adForGemButton.activeInHierarchy);
        Run("AdPromoController.WatchAdForGems");
        Run("wait 1");
        // One ad pays 2 gems, counts one ad view in the save, and restores Time.timeScale to 1.
        Assert.Equal(2, game.goods.Gems);
        Assert.Equal(1, ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=fixed_ad_view"));
        Assert.Equal(1f, Time.timeScale);

        Start();
        Run("UI_Menu.MainMenu");
        // Right after a restart the button is hidden again, so the gems stay at 2.
        Assert.False(game.hud.adForGemButton.activeSelf);
        Assert.Equal(2, game.goods.Gems);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AdChestWaitsForTheServerThenOpensForAnAd()
    {
        string save = Definitions.m_CharacterSavePath + "&tag=adChest";
        // A chest timer saved two hours in the past makes the chest due.
        double due = Helpers.ConvertToUnixTimestamp(DateTime.UtcNow.AddHours(-2));
        ES2.Save(due, save);
        Start();
        NewGame();
        // Even when it is due, no chest appears until the server has answered.
        Assert.Null(game.adPromo.currentChest);

        Start();
        ServerAnswered();
        Continue();
        Assert.NotNull(game.adPromo.currentChest);
        Swing();
        // A swing from the start position does not reach the chest, so no ad is shown.
        Assert.Equal(0, RewardBasedVideoAd.Instance.ShownCount);

        Run("ActionButton.MoveLeft true");
        // Walking left for 1.5 s brings the player to the chest. A swing there shows the ad, opens
        // two active drops and saves a later timer.
        Run("wait 1.5");
        Run("ActionButton.MoveLeft false");
        Assert.Contains("adChest(Clone)/text/textMesh: Watch Ad Open", Screen());
        Swing();
        Run("wait 1");
        Assert.Equal(1, RewardBasedVideoAd.Instance.ShownCount);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ItemDrop>().Count(d => d.gameObject.activeInHierarchy));
        Assert.True(ES2.Load<double>(save) > due);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GiftSpinnerWaitsForTheServerThenGivesADailyGiftAndOneMoreForAnAd()
    {
        NewGame();
        Assert.False(game.hud.freeSpinButton.activeSelf);

        Start();
        ServerAnswered();
        Continue();
        Assert.True(game.hud.freeSpinButton.activeSelf);
        int items = Total();
        Run("HudController.ShowFreeGiftSpin");
        Run("UI_GiftSpinner.Spin");
        // The spin takes up to 12 s to finish before the gift appears in the inventory. Using the
        // daily gift hides the free-spin button.
        Run("wait 12");
        Assert.True(Total() > items);
        Assert.False(game.hud.freeSpinButton.activeSelf);

        items = Total();
        Run("UI_GiftSpinner.WatchAdForSpin");
        // Watching an ad makes the spin button available again for one more gift.
        Assert.True(game.hud.giftSpinner.spinButton.activeSelf);
        Run("UI_GiftSpinner.Spin");
        Run("wait 12");
        Assert.True(Total() > items);
        Assert.Equal(1, RewardBasedVideoAd.Instance.ShownCount);

        FillInventory();
        Run("UI_GiftSpinner.Spin");
        // A full inventory refuses the spin with the inventory-full message.
        Assert.Equal(Definitions.kInventoryFullText, Message());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void RewardedAdRunsItsCallbackCountsTheViewAndPreloadsForRegularViewers()
    {
        // Run returns a command's result as "-> value". No ad is ready at the first start.
        Assert.Equal("-> False", Run("AdManager.AdIsReady"));
        for (int i = 1; i <= 6; i++)
        {
            Run("AdManager.ShowAdForCoins");
            // Each shown ad adds one to the saved view count and restores Time.timeScale.
            Assert.Equal(i, ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=fixed_ad_view"));
            Assert.Equal(1f, Time.timeScale);
        }
        Assert.Equal(6, RewardBasedVideoAd.Instance.ShownCount);

        Start();
        // After six views and a restart, an ad is ready: the game preloads one for regular
        // viewers.
        Assert.Equal("-> True", Run("AdManager.AdIsReady"));
        Assert.Empty(EngineLoop.Errors);
    }
}
