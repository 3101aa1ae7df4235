/*
 * A hidden button in the menu hands out a prize item once it has been clicked exactly REQUIRED
 * (168) times. The button stays out of the menu when this character has already claimed the prize
 * or has no save yet. A claim is recorded in its own save tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretWhiteBall : MonoBehaviour {
	private const int REQUIRED = 28 + 35 + 35 + 35 + 35;
	public ItemAsset prize;
	public Button egg;
	public Image eggImg;
	public string achievementId = "ACHIEVEMENT_ID_PLACEHOLDER";
	private int count;
	private string savePath;
	private bool canClick;
	private bool isEnabled;
	private bool started;

	void Awake(){
		savePath = Definitions.m_CharacterSavePath + "&tag=secretWhiteBall";
		isEnabled = true;
		canClick = false;
		egg.interactable = false;
		eggImg.enabled = false;

		if(ES2.Exists(savePath) || !ES2.Exists(Definitions.m_CharacterSavePath)){
			gameObject.SetActive(false);
			isEnabled = false;
		}
	}

	void Start(){
		started = true;
	}

	void OnEnable(){
		egg.enabled = false;
		eggImg.enabled = false;
	}

	public void Click(){
        if(!canClick){
            return;
        }
		count++;
		GameController.instance.sound.PlaySfx(Sfx.combineSlot);

		// Equality is tested only at 168. If the inventory is full at that click, the count moves
		// past 168 and later clicks never award the prize.
		if(count == REQUIRED){
			if(GameController.instance.hud.inventory.AddToInventory(prize)){
				GameController.instance.sound.PlaySfx(Sfx.bossEnd);
				ES2.Save(true, savePath);
				gameObject.SetActive(false);
				GameController.instance.Save();
                MyAnalytics.LogSuccess("SecretEggMenu");
				isEnabled = false;
			}
		}
	}

}
