/*
 * Shows a random translated line when a player enters the trigger, hides it after 5 s, then blocks
 * new lines for 3 s more; the shown flag keeps overlapping entries from restarting the cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

public class DialogTrigger : MonoBehaviour {

	public TMPro.TextMeshPro text;
	public string[] dialogs;

	private bool shown;

	#region engine
	private void Awake() {
		shown = false;
		text.gameObject.SetActive(false);
	}
	
	void ShowRandomDialog() {
		if (!shown) {
			shown = true;
			text.gameObject.SetActive(true);
			// Random.Range with ints excludes the upper bound, so any index of dialogs can be
			// picked.
			text.text = GameController.instance.lang.Translate(dialogs[Random.Range(0, dialogs.Length)]);
			Timing.RunCoroutine(_HideDialog());
		}
	}

	IEnumerator<float> _HideDialog() {
		yield return Timing.WaitForSeconds(5.0f);
		text.gameObject.SetActive(false);
		yield return Timing.WaitForSeconds(3.0f);
		shown = false;
	}
	#endregion

	#region Events

	private void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.layer == Definitions.kPlayerLayer)
			ShowRandomDialog();
	}
	#endregion
}
