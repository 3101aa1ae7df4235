/*
 * One shop item paid with gems, tokens or coins. Init stores the prices and picks one currency,
 * the first of gem, token, coin with a price above zero. Purchase sends the item and
 * ConfirmPurchase to UI_IAP.ShowConfirm, and ConfirmPurchase runs when the player presses confirm.
 * It checks the balance and inventory room, adds the item, then takes the payment, and for gem
 * buys it flags a mismatch between the gem counter text and the stored gem total.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class UI_IAPItemButton : MonoBehaviour
{
    public Image image;
	public GameObject bg;
    public TextMeshProUGUI price;
    public TextMeshProUGUI desc;
	public TextMeshProUGUI title;

	protected ItemAsset product;
    protected int gemCost;
    protected int quantity;
    protected int coinCost;
    protected int survivalCost;
	protected bool gemBuy, survivalBuy;
    /// <summary>
    /// Set when the gem counter text looks inconsistent; when set, ConfirmPurchase ends by calling
    /// ManWTF.
    /// </summary>
    bool wtf;
    /// <summary>
    /// Upper limit for the displayed gem count; a higher value sets wtf.
    /// </summary>
    int bound = 9999;

    public virtual void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity) {
        product = item;
        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;
        title.text = item.Title;
        // Shows the quantity, for example "X 5".
        desc.text = "X " + quantity;

        // A gem price above zero wins even if the other prices are set; coins are used only when
        // gem and token prices are both zero or less.
        if (cost > 0) {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        } else if (survivalCost > 0) {
            price.text = Definitions.TokenString(survivalCost);
            gemBuy = false;
            survivalBuy = true;
        } else {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;
    }

    public void Purchase() {
		GameController.instance.sound.PlayClick();
        GameController.instance.hud.uiIap.ShowConfirm(product, ConfirmPurchase);
        // Must follow ShowConfirm, which clears every button's highlight, so only this button
        // stays highlighted.
        bg.SetActive(true);
    }

    void ConfirmPurchase() {
        if (gemBuy) {
            // The counter text must parse as an integer, or int.Parse throws before any purchase
            // step runs.
            wtf = int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) > bound;

            if (GameController.instance.goods.Gems >= gemCost) {
                if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) == 0) {
                    wtf = true;
                }

                // Any difference between the counter text and goods.Gems sets the flag, but the
                // purchase still goes ahead.
                if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) != GameController.instance.goods.Gems) {
                    wtf = true;
                }

                GameController.instance.goods.Spent(gemCost);
                bool emptySlots = true;

                // Items with an ammo lookup need two free slots, since the ammo is added as a
                // second stack of 100.
                if (product.ammoLookup != null) {
                    emptySlots = GameController.instance.hud.inventory.EmptySlotsOver(2);
                } else {
                    emptySlots = GameController.instance.hud.inventory.EmptySlotsOver(1);
                }

                if (emptySlots) {
                    if (GameController.instance.hud.inventory.AddToInventory(product, quantity)) {
                        GameController.instance.hud.inventory.AddToInventory(product.ammoLookup, 100);
                        // Gems are removed only after AddToInventory succeeds.
                        GameController.instance.goods.RemoveGems(gemCost);
                        MyAnalytics.LogGemExchange(product.title, GameController.instance.goods.Gems);
                    } else {
						GameController.instance.sound.PlaySfx(Sfx.combineSlot);
						GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    }
                } else {
					GameController.instance.sound.PlaySfx(Sfx.combineSlot);
					GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                }

                if (wtf) {
                    GameController.instance.goods.ManWTF();
                }
            } else {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems);
				GameController.instance.sound.PlayClick();
                // Not enough gems sends the player to the gems tab to buy more.
                GameController.instance.hud.uiIap.ShowGems();
            }
        } else if (survivalBuy) {
            if (GameController.instance.hud.inventory.HaveItems(GameController.instance.survivalCurrency.id, survivalCost)) {
                // The item is added first and the tokens are taken only if that succeeds, so a
                // full inventory costs nothing.
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity)) {
                    GameController.instance.hud.inventory.RemoveItems(GameController.instance.survivalCurrency.id, survivalCost);
                    MyAnalytics.LogTokenBuy(product.title);
                } else {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                }
            } else {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughToken);
                GameController.instance.sound.PlayClick();
            }
        } else {
            // Same order as the token branch, paid with the coin currency item.
            if (GameController.instance.hud.inventory.HaveItems(GameController.instance.coinCurrency.id, coinCost)) {
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity)) {
                    GameController.instance.hud.inventory.RemoveItems(GameController.instance.coinCurrency.id, coinCost);
                    MyAnalytics.LogCoinBuy(product.title);
                } else {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                }
            } else {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughtCoins);
                GameController.instance.sound.PlayClick();
            }
        }
    }
}
