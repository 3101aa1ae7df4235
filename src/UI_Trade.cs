/*
 * Trade panel where the player picks an inventory item and quantity, adjusts a price, and on
 * Accept moves those items into their own trade node; the chosen values are kept in ObscuredInt
 * fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Trade : MonoBehaviour {
	public GameObject mainContainer;
	[SerializeField]
	private GameObject buffer;
	[SerializeField]
	private Image itemIcon;
	[SerializeField]
	private TextMeshProUGUI priceText;

	private ObscuredInt price;
	private ObscuredInt itemId;
	private ObscuredInt itemQty;

	private void Awake() {
		mainContainer.SetActive(false);
	}

	public void ShowTrade() {
		mainContainer.SetActive(true);
		buffer.SetActive(true);
	}

	public bool Active {
		get { return mainContainer.activeInHierarchy; }
	}

	public void SetItem(ItemAsset item, int qty) {
		// Only items that are discardable or tradeable can be offered; others set itemId to -1,
		// which Accept rejects.
		if (item.discardable || item.canTrade) {
			itemId = item.id;
			itemQty = qty;
			itemIcon.sprite = item.sprite;
			itemIcon.enabled = true;
		} else {
			itemId = -1;
			itemQty = 0;
			itemIcon.enabled = false;
		}
	}

	public void Accept() {
		GameController.instance.sound.PlayClick();

		// Accept needs an item, an empty trade node and enough of the item in inventory; the items
		// are removed before LoadItem receives them.
		if (itemId != -1) {
			if (GameController.instance.myTradeNode.Empty) {
				if (GameController.instance.hud.inventory.HaveItems(itemId, itemQty)) {
					GameController.instance.hud.inventory.RemoveItems(itemId, itemQty);
					GameController.instance.myTradeNode.LoadItem(itemId, itemQty, price);
					GameController.instance.hud.ShowInventory(false);
				} else {
					GameController.instance.hud.message.Show("Missing trade item", true);
				}
			} else {
				GameController.instance.hud.message.Show("There is already a trade.", true);
			}
		} else {
			GameController.instance.hud.message.Show("Missing trade item", true);
		}
	}

	public void AddPrice(int i) {
		GameController.instance.sound.PlayClick();
		price += i;
		
		// Keeps the price within 1–99999: 99990 plus 100 gives 99999, and 1 minus 10 gives 1.
		if (price < 1) {
			price = 1;
		} else if (price >= 99999) {
			price = 99999;
		}

		priceText.text = price.ToString();
	}

	public void Hide() {
		buffer.SetActive(false);
		mainContainer.SetActive(false);
		// Hiding also resets the price to 1 and drops the chosen item.
		Clear();
	}

	public void Clear() {
		price = 1;
		priceText.text = "1";
		itemId = -1;
		itemQty = 0;
		itemIcon.enabled = false;
	}
}
