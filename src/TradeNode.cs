using UnityEngine;
using TMPro;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A trade stall: which player owns it and the item, quantity and price it offers (item id -1: none).
/// The local player's offer is published in its player properties (tradeId, tradeQty, tradePrice);
/// other players' stalls are loaded from theirs. The player's swing reaches a stall as a world object.
/// </summary>
public class TradeNode : Objects {

	public const string kTradeId = "tradeId";
	public const string kTradeQty = "tradeQty";
	public const string kTradePrice = "tradePrice";

	public SpriteRenderer itemSprite;
	public TextMeshPro nameText;
	public TextMeshPro priceText;

	private PhotonPlayer owner;
	private int itemId = -1;
	private int quantity;
	private int price;

	public PhotonPlayer Owner {
		get { return owner; }
	}

	public bool Empty {
		get { return itemId == -1; }
	}

	/// <summary>
	/// A new owner (or none) starts with an empty stall.
	/// </summary>
	public void SetOwner(PhotonPlayer player) {
		owner = player;
		LoadNetworkItem(-1, 0, 0);
		SetName();
	}

	public void SetName() {
		nameText.text = owner == null ? string.Empty : owner.name;
	}

	/// <summary>
	/// The local player puts an item (already taken from the inventory) on its stall and tells the
	/// others through its player properties.
	/// </summary>
	public void LoadItem(int id, int qty, int price) {
		LoadNetworkItem(id, qty, price);

		Hashtable offer = new Hashtable();
		offer[kTradeId] = id;
		offer[kTradeQty] = qty;
		offer[kTradePrice] = price;
		PhotonNetwork.player.SetCustomProperties(offer);
	}

	/// <summary>
	/// Loads the owner's published offer (a player who joins with a stall already set up).
	/// </summary>
	public void LoadItemContent() {
		object id = owner.customProperties[kTradeId];
		if (id == null) {
			LoadNetworkItem(-1, 0, 0);
		} else {
			LoadNetworkItem((int)id, (int)owner.customProperties[kTradeQty], (int)owner.customProperties[kTradePrice]);
		}
	}

	/// <summary>
	/// A swing at a stall with an offer: the owner takes the items back; another player buys them for
	/// the price in coins, and the owner is paid through an RPC.
	/// </summary>
	public override void Interact(ItemAsset item) {
		if (Empty) {
			return;
		}
		GameController game = GameController.instance;
		bool mine = this == game.myTradeNode;
		if (!mine && !game.hud.inventory.HaveItems(game.coinCurrency.id, price)) {
			game.hud.message.Show(Definitions.kNotEnoughtCoins, true);
		} else if (!game.hud.inventory.AddToInventory(game.itemList.Item(itemId), quantity)) {
			game.hud.message.Show(Definitions.kInventoryFullText, true);
		} else if (mine) {
			LoadItem(-1, 0, 0);
		} else {
			game.hud.inventory.RemoveItems(game.coinCurrency.id, price);
			game.server.photonView.RPC("RpcTradeSold", owner, price);
			LoadNetworkItem(-1, 0, 0);
		}
	}

	/// <summary>
	/// Shows an offer; id -1 empties the stall.
	/// </summary>
	public void LoadNetworkItem(int id, int qty, int cost) {
		ItemAsset item = id == -1 ? null : GameController.instance.itemList.Item(id);

		itemId = item == null ? -1 : id;
		quantity = item == null ? 0 : qty;
		price = item == null ? 0 : cost;

		itemSprite.sprite = item == null ? null : item.sprite;
		priceText.text = item == null ? string.Empty : quantity + " x " + Definitions.PriceString(price);
	}
}
