using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry that shows an item with its gem, coin or token price and, after confirmation, buys it
/// by the matching payment path.
/// </summary>
public class UI_ShopSellItem : MonoBehaviour {
	public Image image;
	public TextMeshProUGUI title;
	public TextMeshProUGUI cost;
	private ItemAsset item;
	private bool useGems;
	public GameObject selected;
	private bool wtf;
	private int bound = 9999;

	private void Awake() {
		selected.SetActive(false);
	}

	public void Init(ItemAsset item) {
		gameObject.SetActive(true);
		image.sprite = item.sprite;
		title.text = item.Title;
		// Any nonzero gemPrice makes the item gem-priced; otherwise a tradeAsset makes it cost
		// buyPrice of that asset, shown as tokens, and without one it costs buyPrice in the
		// currency item.
		if (item.gemPrice != 0) {
			useGems = true;
			cost.text = Definitions.GemPrice(item.gemPrice);
		} else {
			useGems = false;
			cost.text = Definitions.PriceString(item.buyPrice);
			if (item.tradeAsset != null) {
				image.sprite = item.sprite;
				cost.text = Definitions.TokenString(item.buyPrice);
			}
		}
		this.item = item;
	}

	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only opens the item info and the shop's buy button; the purchase itself happens in
	/// ConfirmBuy.
	/// </summary>
	public void Buy() {
		GameController.instance.sound.PlayClick();
		GameController.instance.hud.itemInfo.Show(item);
		GameController.instance.hud.shop.ShowBuyButton(true, this);
	}

	public void ConfirmBuy() {
		if (useGems) {
			GemBuy();
		} else {
			if (item.tradeAsset == null) {
				CoinBuy();
			} else {
				TradeBuy();
			}
		}
	}

	public void Selected(bool selected) {
		this.selected.SetActive(selected);
	}

	private void GemBuy() {
		// wtf is set when the displayed gem count is above bound (9999), is 0, or differs from
		// goods.Gems; when set, ManWTF is called after the purchase attempt.
		wtf = (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) > bound);
		if (GameController.instance.goods.Gems >= item.gemPrice) {
			if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) == 0) {
				wtf = true;
			}
			if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) != GameController.instance.goods.Gems) {
				wtf = true;
			}
			// Spent runs before the inventory check, so it is called even when the inventory turns
			// out to be full.
			GameController.instance.goods.Spent(item.gemPrice);
			// Gems are removed and the game saved only after the item fits in the inventory.
			if (GameController.instance.hud.inventory.AddToInventory(item, 1, false)) {
				GameController.instance.goods.RemoveGems(item.gemPrice);
				GameController.instance.Save();
				MyAnalytics.LogGemExchange(item.title, GameController.instance.goods.Gems);
			} else {
				GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			}
			if (wtf) {
				GameController.instance.goods.ManWTF();
			}
		} else {
			GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems, true);
		}
	}

	private void CoinBuy() {
		// Currency is checked first, the item is added, and only then are buyPrice currency items
		// removed, so a full inventory costs nothing.
		if (GameController.instance.hud.inventory.HaveItems(GameController.instance.itemList.currency.id, item.buyPrice)) {
			if (GameController.instance.hud.inventory.AddToInventory(item, 1, false)) {
				GameController.instance.hud.inventory.RemoveItems(GameController.instance.itemList.currency.id, item.buyPrice);
				GameController.instance.sound.PlaySfx(Sfx.sell);
				MyAnalytics.LogCoinBuy(item.title);
			} else {
				GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			}
		} else {
			GameController.instance.hud.message.Show(Definitions.kNotEnoughtCoins, true);
		}
	}

	private void TradeBuy() {
		// Same order as CoinBuy, with the item's tradeAsset as the payment.
		if (GameController.instance.hud.inventory.HaveItems(item.tradeAsset.id, item.buyPrice)) {
			if (GameController.instance.hud.inventory.AddToInventory(item, 1, false)) {
				GameController.instance.hud.inventory.RemoveItems(item.tradeAsset.id, item.buyPrice);
				GameController.instance.sound.PlaySfx(Sfx.sell);
				MyAnalytics.LogTokenBuy(item.title);
			} else {
				GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
			}
		} else {
			GameController.instance.hud.message.Show(Definitions.kNotEnoughToken, true);
		}
	}
}
