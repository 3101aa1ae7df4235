/*
 * Runs a modal NPC dialog. Show resets the index, fades in a dim backdrop and types the first
 * translated line. Each Next types the following line, and after the last one Hide closes the view
 * before the optional callback runs. The talk coroutine is tagged so that Hide can stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;
using MovementEffects;

public class UI_Conversation : MonoBehaviour {

	public GameObject mainContainer;
	public Animator headAnim;
	public TextMeshProUGUI npcName;
	public TextMeshProUGUI text;
	public Image blinker;
	public Image alpha;

	int currentDialog;
	string[] dialogs;
	Action callback;

	public void Show(AnimatorOverrideController anim, string npcName, string[] dialogs, Action callback){
		mainContainer.SetActive (true);
		alpha.color = Definitions.m_FadedBlack;
		alpha.enabled = true;
		alpha.DOFade (0.85f, 0.3f);
		this.npcName.text = npcName;
		this.callback = callback;
		this.currentDialog = 0;
		this.dialogs = dialogs;
		headAnim.runtimeAnimatorController = anim;
		ShowDialog (0);
	}

	void ShowDialog(int index){
		// Finishes any running typewriter tween first, so a quick Next never leaves two tweens
		// writing into the same text.
		text.DOComplete ();
		text.text = string.Empty;
		Timing.RunCoroutine (_AnimTalk(), "talk");
		text.DOText (GameController.instance.lang.Translate(dialogs [index]),0.5f);
		GameController.instance.sound.PlaySfx (Sfx.dialog);
	}

	IEnumerator<float> _AnimTalk(){
		headAnim.SetTrigger ("Talk");
		// Holds the talk animation for 1.5 seconds before returning to idle.
		yield return Timing.WaitForSeconds (5 * 0.3f);
		headAnim.SetTrigger ("Idle");
	}

	public void Hide(){
		mainContainer.SetActive (false);
		alpha.enabled = false;
		text.DOKill ();
		alpha.DOKill ();
		Timing.KillCoroutines ("talk");
	}

	public void Next(){
		currentDialog++;
		if (currentDialog < this.dialogs.Length) {
			ShowDialog (currentDialog);
			return;
		}
		Hide ();
		if (callback != null) {
			callback ();
		}
	}
}
