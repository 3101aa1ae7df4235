/*
 * Sound or music toggle button that reads its on/off preference at Start and swaps the icon
 * between onColor and offColor on every Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SoundToggler : MonoBehaviour {
	public Color onColor;
	public Color offColor;
	public Image icon;
	public bool music;
	public bool status;

	private void Start() {
		if (!music) {
			// A missing key counts as 1.
			status = PlayerPrefs.GetInt("sound", 1) == 1;
		} else {
			status = PlayerPrefs.GetInt("music", 1) == 1;
		}
		// Start flips the loaded value once: a stored 1 leaves status false and the icon in
		// onColor.
		Toggle();	
	}

	public void Toggle() {
		status = !status;

		if (status) {
			icon.color = offColor;
		} else {
			icon.color = onColor;
		}
	}
}
