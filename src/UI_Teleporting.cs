/*
 * Teleport zone menu that toggles its container with a fading dark overlay and instantiates one
 * UI_TeleportButton per added zone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Teleporting : MonoBehaviour {
	public GameObject mainContainer;
	public Transform list;
	public GameObject zonePrefab;
	public Image alpha;

	public void Show() {
		// Show acts as a toggle: a second call while open hides the menu.
		if (mainContainer.activeInHierarchy) {
			Hide();
		} else {
			GameController.instance.sound.PlayClick();

			alpha.color = Definitions.m_FadedBlack;		
			alpha.enabled = true;
			// The overlay starts at m_FadedBlack and fades to 0.85 alpha over 0.3 s.
			alpha.DOFade(0.85f, 0.3f);

			mainContainer.SetActive(true);
		}
	}

	public void Hide(bool sound = true) {
		if (sound) {
			GameController.instance.sound.PlayClick();
		}

		alpha.enabled = false;
		mainContainer.SetActive(false);
	}

	public void AddZone(int i, ZoneAsset zoneAsset) {
		GameObject instance = GameObject.Instantiate(zonePrefab);
		instance.transform.SetParent(list, false);
		instance.GetComponent<UI_TeleportButton>().Init(i, zoneAsset);
	}

	private void OnDisable() {
		// Killing the fade stops it from running on the overlay while the menu is disabled.
		alpha.DOKill();
	}
}
