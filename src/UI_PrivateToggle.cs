/*
 * Button that flips whether the current Photon room is visible in listings and labels itself with
 * the translated "Public" or "Private".
 */
using TMPro;
using UnityEngine;

public class UI_PrivateToggle : MonoBehaviour {
	public TextMeshProUGUI text;

	private void OnEnable() {
		// Refreshes only when in a room, since Check reads PhotonNetwork.room.
		if (PhotonNetwork.room != null) {
			Check();
		}
	}

	private void Check() {
		if (PhotonNetwork.room.visible) {
			text.text = GameController.instance.lang.Translate("Public");
		} else {
			text.text = GameController.instance.lang.Translate("Private");
		}
	}

	public void Toggle() {
		MyAnalytics.LogClick("PrivateToggle", "Click");
		GameController.instance.sound.PlayClick();

		PhotonNetwork.room.visible = !PhotonNetwork.room.visible;
		Check();
	}
}
