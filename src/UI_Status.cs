/*
 * Status icon panel whose children are indexed by UnitStatus value; AddStatus shows an icon and
 * can start a timed removal, and Reset and ClearStatus hide the icons and stop the timers.
 */
using System.Collections;
using UnityEngine;

public class UI_Status : MonoBehaviour {
	public Transform statusContainer;

	public void Reset() {
		// Stopping the coroutines cancels every pending _Countdown, so no late RemoveStatus fires
		// after a reset.
		StopAllCoroutines();
		for (int i = 0; i < statusContainer.childCount; i++) {
			statusContainer.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void ShowStatus(UnitStatus status) {
		// The cast value is used as the child index, so the children must be ordered like
		// UnitStatus.
		statusContainer.GetChild((int)status).gameObject.SetActive(true);
	}

	public void HideStatus(UnitStatus status) {
		statusContainer.GetChild((int)status).gameObject.SetActive(false);
	}

	public void AddStatus(UnitStatus status, float time) {
		// Shows nothing when the player's stats refuse the status; a time of 0 or less shows it
		// with no automatic removal.
		if (GameController.instance.player.Stats.AddStatus(status)) {
			ShowStatus(status);
			if (time > 0.0f) {
				GameController.instance.player.StatusCountdown(status);
				StartCoroutine(_Countdown(status, time));
			}
		}
	}

	public void RemoveStatus(UnitStatus status) {
		GameController.instance.player.RemoveStatusCountdown(status);
		HideStatus(status);
	}

	/// <summary>
	/// Besides hiding the icons, clears the player's countdowns for Fatigue, ManaBreak and Poison.
	/// </summary>
	public void ClearStatus() {
		Reset();
		RemoveStatus(UnitStatus.Fatigue);
		RemoveStatus(UnitStatus.ManaBreak);
		RemoveStatus(UnitStatus.Poison);
	}

	private IEnumerator _Countdown(UnitStatus status, float time) {
		yield return new WaitForSeconds(time);
		RemoveStatus(status);
	}
}
