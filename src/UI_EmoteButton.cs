/*
 * Each emote button takes the emote matching its sibling index and hides itself when that index
 * lies beyond the chat's emote list. Clicking it sends that index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_EmoteButton : MonoBehaviour {
	int index;
	public Image image;

	void Awake(){
		index = transform.GetSiblingIndex ();
	}

	void Start(){
		if (index >= GameController.instance.hud.chat.emotes.Length) {
			gameObject.SetActive (false);
		} else {
			image.sprite = GameController.instance.hud.chat.EmoteAtIndex (index);
		}
	}

	public void Send(){
        MyAnalytics.LogClick("E_" + index, "Emote");
        GameController.instance.hud.chat.SendEmote (index);
	}
}
