/*
 * Zone entry in the teleport list: Init fills title, image, description and cost, and Activate
 * checks the other players and the cost, then opens the portal after 0.25 s.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_TeleportButton : MonoBehaviour {
	public Image image;
	public TextMeshProUGUI title;
	public TextMeshProUGUI difficulty;
	public TextMeshProUGUI desc;
	public int zone;
	public int map;
	public GameObject requirementsContainer;
	public TextMeshProUGUI requireCost;
	public TextMeshProUGUI startButtonText;

	private ZoneAsset zoneAsset;

	public void Init(int zone, ZoneAsset zoneAsset) {
		this.zoneAsset = zoneAsset;
		this.zone = zone;
		title.text = GameController.instance.lang.Translate(zoneAsset.zoneTitle);
		image.sprite = zoneAsset.zoneImage;
		// An empty description hides the description text.
		if (zoneAsset.desc != string.Empty) {
			desc.gameObject.SetActive(true);
			desc.text = GameController.instance.lang.Translate(zoneAsset.desc); 
		} else {
			desc.gameObject.SetActive(false);
		}
		// A cost of 0 hides the requirements row.
		if (zoneAsset.cost == 0) {
			requirementsContainer.SetActive(false);
		} else {
			requirementsContainer.SetActive(true);
			requireCost.text = Definitions.PriceString(zoneAsset.cost);
		}
		startButtonText.text = GameController.instance.lang.Translate(Definitions.kActivateText);
	}

	public void Activate() {
		if (CanActivate()) {
			Invoke("ActivatePortal", 0.25f);
		}
	}

	private void ActivatePortal() {
		GameController.instance.town.hostPortal.Disable();
		GameController.instance.hud.teleport.Hide(true);
		GameController.instance.town.EnableTeleporter(zone);		
		MyAnalytics.LogClick(zoneAsset.zoneTitle, "ActivateZone");
	}

	private bool CanActivate() {
		// Online, any other player whose "zone" property is not -1 blocks activation; this is
		// checked before the cost so nothing is spent on a refused attempt.
		if (PhotonNetwork.offlineMode == false) {
			for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++) {
				if ((int)PhotonNetwork.otherPlayers[i].customProperties["zone"] != -1) {
					GameController.instance.hud.message.Show(Definitions.kPortalAllPlayers, true);
					return false;
				}
			}
		}
		if (zoneAsset.cost == 0) {
			return true;
		}
		// The cost is removed here, at check time, before the delayed ActivatePortal runs.
		if (GameController.instance.hud.inventory.HaveItems(zoneAsset.costAsset.id, zoneAsset.cost)) {
			GameController.instance.hud.inventory.RemoveItems(zoneAsset.costAsset.id, zoneAsset.cost);
			return true;
		}
		GameController.instance.hud.message.Show(Definitions.kZoneCostNeed, true);
		return false;
	}
}
