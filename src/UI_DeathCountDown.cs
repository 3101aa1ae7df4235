/*
 * Shows a 30-second resurrection countdown after death, refreshing translated text once a second.
 * EndCountDown cancels it through the shared coroutine tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using MovementEffects;

public class UI_DeathCountDown : MonoBehaviour {
	public GameObject mainContainer;
	public TextMeshProUGUI countDown;

	string countDownTag;

	void Awake(){
		countDownTag = "deathCountDown";
		mainContainer.SetActive (false);
	}

	public void StartCountDown(){
		mainContainer.SetActive (true);
		Timing.RunCoroutine (_BeginCountDown (), countDownTag);
	}

	IEnumerator<float> _BeginCountDown(){
	    int secondsLeft = 30;
		while (secondsLeft > 0) {
			// The translated template's %d placeholder is replaced with the seconds left: 30, then
			// 29, down to 1.
			countDown.text = GameController.instance.lang.Translate (Definitions.kBeResurrectedText).Replace ("%d", secondsLeft.ToString ());
			yield return Timing.WaitForSeconds (1);
			secondsLeft--;
		}
		if (secondsLeft <= 0) {
			mainContainer.SetActive (false);
	        // When the count runs out in a survival zone, the current day number is posted as a
	        // high score before the player is resurrected in town.
	        if (GameController.instance.map.myCurrentZone != -1 && GameController.instance.map.CurrentZone.zoneAsset.survival)
	        {
	            GameController.instance.social.PostHighScore((int)GameController.instance.time.day);
	        }
	        GameController.instance.server.CheckLastManForReset();
			GameController.instance.player.ResurrectAtTown ();
		}
	}

	public void EndCountDown(){
		mainContainer.SetActive (false);
		Timing.KillCoroutines (countDownTag);
	}
}
