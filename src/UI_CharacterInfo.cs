/*
 * Character info panel. Show turns its container on and fills in the current hero's nickname, the
 * cached UID line and the race title; Hide turns the container off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_CharacterInfo : MonoBehaviour {
    [SerializeField]
    GameObject mainContainer;
    public Text nick;
    public TextMeshProUGUI race;
    public TextMeshProUGUI uid;

    public TextMeshProUGUI hp;
    public TextMeshProUGUI mp;
    public TextMeshProUGUI stamina;

    public TextMeshProUGUI str;
    public TextMeshProUGUI intl;
    public TextMeshProUGUI dex;
    
    string uidStr;

    void Start() {
        SetUID();
    }
    
    public void SetUID() {
        // Built once in Start, so a later uid change shows only after SetUID is called again.
        uidStr = "UID: " + GameController.instance.uid;
    }
    
    public void Show() {
        mainContainer.SetActive(true);
        
        nick.text = GameController.instance.hero.nickname;
        uid.text = uidStr;
        race.text = GameController.instance.hud.characterCreate.RaceAssetAtIndex(GameController.instance.hero.race).Title;
    }
    
    public void Hide() {
        mainContainer.SetActive(false);
    }
}
