/*
 * Shows the in-game gem count. Every 300 seconds, until GameController.fingHacker is set, it
 * checks both the displayed text and goods.Gems. When either falls outside 0 to 10000, it saves a
 * confirmhack flag, sets fingHacker and logs an analytics event.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using MovementEffects;

public class UI_Gems : MonoBehaviour
{
    public TextMeshProUGUI inGameGemCount;
	int wut = 9999;

	WaitForSeconds sixty = new WaitForSeconds(300f);

	void Awake(){
		inGameGemCount.text = "0";
	}

	void Start(){
		StartCoroutine (FUKCHECK());
	}

	IEnumerator FUKCHECK(){
		while (!GameController.fingHacker) {
			yield return sixty;
			int gems = 0;
			gems = PG ();
			if (gems > 10000 || gems < 0) {
				ES2.Save ("true", Definitions.m_CharacterSavePath + "&tag=confirmhack");
				GameController.fingHacker = true;
                MyAnalytics.LogClick(GameController.instance.hero.nickname + "_" + GameController.instance.uid, "ConfirmedHack");
            }
			if (GameController.instance.goods.Gems > 10000 || GameController.instance.goods.Gems < 0) {
				ES2.Save ("true", Definitions.m_CharacterSavePath + "&tag=confirmhack");
				GameController.fingHacker = true;
                MyAnalytics.LogClick(GameController.instance.hero.nickname + "_" + GameController.instance.uid, "ConfirmedHack");
            }
		}
	}

	int PG(){
		try{
			// Text that does not parse also saves the flag and sets fingHacker, then throws, which
			// ends the FUKCHECK coroutine.
			return int.Parse (inGameGemCount.text);
		}catch(System.Exception) {
			ES2.Save ("true", Definitions.m_CharacterSavePath + "&tag=confirmhack");
			GameController.fingHacker = true;
			throw new System.Exception(GameController.instance.uid+" getGGC failed");
		}
	}

	public void UpdateGemCount(int count){
		inGameGemCount.text = count.ToString();
		// A count above wut, which is 9999, calls goods.ManWTF.
		if (int.Parse (inGameGemCount.text) > wut) {
			GameController.instance.goods.ManWTF ();
		}
	}

    public void ToggleIAP()
    {
    }
}
