/*
 * Shows the game-over screen over a dimmed backdrop, with revive-by-ad and return-to-town buttons
 * that each resurrect the player and hide the screen. In offline survival games it grants a reward
 * item chosen by days survived, then reveals the score and reward through a short coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using MovementEffects;

public class UI_Gameover : MonoBehaviour {
	public TextMeshProUGUI score;
    public Image screenshotImage;
    public GameObject menuButton;
	public GameObject townButton;
	public GameObject adReviveButton;
    public TextMeshProUGUI menuButtonText;
	public Image alpha;
	public GameObject reward;
	public Image rewardImage;
	public ItemAsset[] rewards;
	public GameObject shareOthersButton;

    void Awake()
    {
		alpha.enabled = false;
        gameObject.SetActive(false);
		adReviveButton.SetActive (false);
    }

    public void Hide()
    {
        alpha.enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// In survival, the score text and reward stay hidden until _DoScore reveals them; any other game
    /// over shows its score at once.
    /// </summary>
    public void Show(int score, int zone, bool survival)
	{
		this.score.gameObject.SetActive (false);
		reward.SetActive (false);
        if (survival)
        {
			int days = (int)GameController.instance.time.day;
			if (PhotonNetwork.offlineMode) {
				bool rewarded = false;
				// Reward tiers by whole days survived: 7 to 18 gives rewards[0], 19 to 44 gives
				// rewards[1], and 45 or more gives rewards[2]. Six days or fewer gives nothing;
				// for example, day 20 gives rewards[1].
				if (days > 6 && days < 19) {
					rewardImage.sprite = rewards [0].sprite;
					GameController.instance.hud.inventory.AddToInventory (rewards [0], 1);
					rewarded = true;
				} else if (days >= 19 && days < 45) {
					rewardImage.sprite = rewards [1].sprite;
					GameController.instance.hud.inventory.AddToInventory (rewards [1], 1);
					rewarded = true;
				} else if (days >= 45) {
					rewardImage.sprite = rewards [2].sprite;
					GameController.instance.hud.inventory.AddToInventory (rewards [2], 1);
					rewarded = true;
				}
				// Without a reward, the survival score text stays hidden, since the coroutine that
				// reveals it never starts.
				if (rewarded) {
					Timing.RunCoroutine (_DoScore ());
					this.score.text = days + Definitions.kDaysRewardText;
				}
			}
			// Above 500 days, a true flag is saved under the hacker tag of the character save
			// path.
			if (days > 500) {
				ES2.Save (true, Definitions.m_CharacterSavePath + "&tag=hacker");
			}
		} else {
			this.score.text = score.ToString ();
			this.score.gameObject.SetActive (true);
		}
        menuButtonText.text = GameController.instance.lang.Translate("Leave Game");
		alpha.color = Definitions.m_FadedBlack;
		alpha.enabled = true;
		// Alpha is first reset to the faded black color, then tweened to 0.85 over 0.3 seconds.
		alpha.DOFade (0.85f, 0.3f);
        gameObject.SetActive(true);
    }

	IEnumerator<float> _DoScore(){
		GameController.instance.sound.PlaySfx (Sfx.gameoverReward);
		score.gameObject.SetActive (true);
		yield return Timing.WaitForSeconds (0.5f);
		GameController.instance.sound.PlaySfx (Sfx.gameoverReward);
		reward.SetActive (true);
		// The score appears first; the reward follows half a second later with a 1.5-second scale
		// shake.
		rewardImage.transform.DOShakeScale (1.5f, 2, 10, 90);
	}

	public void AdRevive(){
		AdManager.instance.ShowAdWithCallback (Revive);
	}

	void Revive ()
	{
		GameController.instance.player.Resurrect ();
		Hide ();
	}

	public void ReturnToTown(){
		GameController.instance.player.ResurrectAtTown ();
		Hide ();
	}

}
