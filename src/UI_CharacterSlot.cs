/*
 * One character save slot on the select screen, stored with ES2 at a path tagged by its index.
 * Each time the slot is enabled, it reads that save to show nickname, race title and sprite, or
 * clears itself. Select resumes a saved hero or opens creation for the empty slot. Delete asks for
 * confirmation, then erases the save along with inventory and map data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CharacterSlot : MonoBehaviour {
    public Image sprite;
    
    public Text nickname;
    public TextMeshProUGUI level;

    public int index;
    public GameObject deleteButton;

    string savePath;
    Character hero;

    bool started = false;

    void Awake() {
        // index must be set before Awake; for example, slot 2 uses the tag char_2.
        savePath = Definitions.m_CharacterSavePath + "&tag=char_" + index;
    }

    void Start() {
        // OnEnable runs before Start on first enable and skips while started is false, so the
        // first load happens here.
        started = true;
        OnEnable();
    }

    void OnEnable() {
        if (started) {
            if (ES2.Exists(savePath)) {
                deleteButton.SetActive(true);
                LoadSlot();
            } else {
                ClearSlot();
            }
        }
    }
    
    void LoadSlot() {
        hero = ES2.Load<Character>(savePath);
        
        nickname.text = hero.nickname;
        // The level text shows the race title, not a level.
        level.text = GameController.instance.hud.characterCreate.RaceAssetAtIndex(hero.race).Title;
        sprite.sprite = GameController.instance.hud.characterCreate.RaceAssetAtIndex(hero.race).sprite;
        sprite.enabled = true;
    }

    void ClearSlot() {
        sprite.enabled = false;
        nickname.text = string.Empty;
        level.text = string.Empty;
        deleteButton.SetActive(false);
    }

    public void Select() {
        if (ES2.Exists(savePath)) {
            GameController.instance.hero = hero;
            GameController.instance.playerSlot = index;
            GameController.instance.hud.menu.ReadyScreen();
        } else {
            GameController.instance.hud.menu.CreateCharacter(savePath);
            GameController.instance.playerSlot = index;
        }
    }
    
    public void Delete() {
        GameController.instance.sound.PlayClick();
        GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate(Definitions.kDeleteSlotText), DoDelete, GameController.instance.lang.Translate(Definitions.kYes), DoCancel, GameController.instance.lang.Translate(Definitions.kNo));
    }

    void DoDelete() {
        GameController.instance.sound.PlayClick();
        ES2.Delete(savePath);
        // playerSlot is set to this slot before the inventory and map deletes run.
        GameController.instance.playerSlot = index;
        GameController.instance.hud.inventory.Delete();
        GameController.instance.map.Delete();
        ClearSlot(); 
    }
    
    void DoCancel() {
        GameController.instance.sound.PlayClick();
    }
}
