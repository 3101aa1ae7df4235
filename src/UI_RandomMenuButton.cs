/*
 * Shows exactly one button from buttons, chosen at random, each time the object starts or is
 * re-enabled.
 */
using UnityEngine;

public class UI_RandomMenuButton : MonoBehaviour {
	public GameObject[] buttons;
	private bool started;

	private void Start() {
		// Unity calls OnEnable before Start, so the started flag keeps the first enable from
		// picking twice.
		RandomEnable();
		started = true;
	}

	private void OnEnable() {
		if (started) {
			RandomEnable();
		}
	}

	private void RandomEnable() {
		int rIndex = Random.Range(0, buttons.Length);
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].SetActive(i == rIndex);
		}
	}
}
