/*
 * Keeps a parent panel and an item, and shows the item's sprite as its icon once Init runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_GMI : MonoBehaviour {
	public Image icon;
	ItemAsset item;
	UI_MPanel parent;

	public void Init(UI_MPanel parent, ItemAsset item){
		this.parent = parent;
		this.item = item;
		icon.sprite = item.sprite;
	}
}
