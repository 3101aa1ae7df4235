/*
 * Shows the intro conversation once per device. The "tut1" PlayerPref is set to 1 before the
 * dialog opens, so it is never shown again, even if it is closed early.
 */
using UnityEngine;
using DG.Tweening;


public class TutorialController : MonoBehaviour {

	public Npc milk;
	public string[] introText;

	public void Introduction()
	{
		if (PlayerPrefs.GetInt ("tut1", 0) == 0) {
			
			PlayerPrefs.SetInt ("tut1", 1);
			GameController.instance.hud.conversation.Show (milk.dialogAnim, GameController.instance.lang.Translate(milk.npcName), introText, null);
		}

	}


}
