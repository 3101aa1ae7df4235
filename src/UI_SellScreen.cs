/*
 * Sell panel whose container visibility is exposed as Active and whose price label is shown only
 * for a positive price.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_SellScreen : MonoBehaviour {
	public GameObject mainContainer;
	public TextMeshProUGUI price;

	public bool Active {
		get { return mainContainer.activeInHierarchy; }
	}

	public void Hide() {
		mainContainer.SetActive(false);
	}

	public void Show() {
		mainContainer.SetActive(true);
	}

	public void SetPrice(int price) {
		// A price of zero or less hides the label; the text is still updated.
		this.price.gameObject.SetActive(price > 0);
		this.price.text = Definitions.PriceString(price);
	}
}
