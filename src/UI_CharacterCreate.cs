/*
 * Character creation screen. The race carousel calls UpdatePreview as the selection changes to
 * show base stats, starting items and layered body art, tinted black while the race is locked.
 * Create builds a level 1 Character for an unlocked race, saves it to savePath and makes it the
 * current hero. It then opens the ready screen and rebuilds the inventory from the race's starting
 * weapon and items. BuyCharacter spends gems to unlock the selected race and refreshes the
 * carousel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_CharacterCreate : MonoBehaviour {
    [SerializeField]
    InputField nicknameInput;
    
    [SerializeField]
    UI_ChracterCreateItem race;
    
    [SerializeField]
    RectTransform hairRect;

    public TextMeshProUGUI gemText;
    public Transform gemTextTransform;

    public TextMeshProUGUI hp;
    public TextMeshProUGUI mp;
    public TextMeshProUGUI stamina;

    public Image item1;
    public Image item2;
    public Image item3;

    public Image head;
    public Image face;
    public Image hair;
    public Image body;
    public Image arm;
    public Image weapon;

    string randomName;
    bool started = false;

    public string savePath;
    Character hero;

    void Start() {
        // Integer Random.Range excludes the top value, so the suffix runs from 0 to 999999998.
        // Create uses this name when the field is left empty.
        randomName = "Player_" + Random.Range(0, 999999999);
        nicknameInput.text = randomName;
    }

    public void Create() {
        GameController.instance.sound.PlayClick();
        bool unlocked = race.CurrentUnlocked;
        // The carousel wraps and starts at 0, so Index is never negative, and a locked race is the
        // only case in which nothing is saved.
        if (race.Index >= 0 && unlocked) {
            hero = new Character();
            hero.nickname = nicknameInput.text == string.Empty ? randomName : nicknameInput.text;
            hero.race = race.Index;
            hero.level = 1;
            
            ES2.Save<Character>(hero, savePath);
            GameController.instance.hero = hero;
            GameController.instance.hud.menu.ReadyScreen();
            
            CharacterRaceAsset start = GameController.instance.hud.characterCreate.RaceAssetAtIndex(hero.race);
            MyAnalytics.LogClick(race.CurrentCharacter.title, "Created");
            
            // Inventory and equipment are emptied before the starting items go in, so no items
            // from an earlier character remain. ForceSave then writes the result at once.
            GameController.instance.hud.inventory.Clear();
            GameController.instance.hud.inventory.ClearEquipped();
            
            GameController.instance.hud.inventory.AddToInventory(start.startingWeapon, 1, true);
            for (int i = 0; i < start.startingItems.Length; i++) {
                GameController.instance.hud.inventory.AddToInventory(start.startingItems[i], 1, true);
            }
            GameController.instance.hud.inventory.ForceSave();
        } else if (!unlocked) {
            //show purchase needed
            GameController.instance.hud.message.Show(Definitions.kCharacterLocked);
        }
    }
    
    public void UpdatePreview(CharacterRaceAsset selected, bool unlocked) {
        hp.text = Definitions.HpStr(selected.baseHP);
        mp.text = Definitions.MpStr(selected.baseMP);
        stamina.text = Definitions.StaminaStr(selected.baseStamina);
        
        item1.sprite = selected.startingWeapon.sprite;
        // Reads startingItems[0] and [1], so every race asset needs at least two starting items.
        item2.sprite = selected.startingItems[0].sprite;
        item3.sprite = selected.startingItems[1].sprite;
        
        hair.sprite = selected.hairSprite;
        hair.SetNativeSize();
        body.sprite = selected.bodySprite;
        arm.sprite = selected.armSprite;
        head.sprite = selected.headSprite;
        weapon.sprite = selected.startingWeapon.sprite;
        weapon.SetNativeSize();
        
        hairRect.anchoredPosition = selected.uiHairPos;
        
        // Every layer is tinted together, so a locked race shows as a black silhouette.
        if (unlocked) {
            hair.color = Color.white;
            body.color = Color.white;
            arm.color = Color.white;
            weapon.color = Color.white;
            face.color = Color.white;
            head.color = Color.white;
        } else {
            hair.color = Color.black;
            body.color = Color.black;
            arm.color = Color.black;
            weapon.color = Color.black;
            face.color = Color.black;
            head.color = Color.black;
        }
    }
    
    void OnEnable() {
        UpdateGemText();
    }
    
    public void UpdateGemText() {
        gemText.text = Definitions.GemPrice(GameController.instance.goods.Gems);
    }
    
    public void BuyCharacter() {
        // Gems are removed before unlocking. Unlock with update true saves the flag and redraws
        // the carousel, so the create button replaces the buy button.
        if (GameController.instance.goods.Gems >= race.CurrentCharacter.gemValue) {
            GameController.instance.goods.RemoveGems(race.CurrentCharacter.gemValue);
            race.Unlock(race.CurrentCharacter, true);
            UpdateGemText();
            MyAnalytics.LogGemExchange(race.CurrentCharacter.title, GameController.instance.goods.Gems);
        } else {
            // With too few gems: a sound, a message and a one second shake of the gem counter.
            GameController.instance.sound.PlaySfx(Sfx.gem);
            GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems);
            gemTextTransform.DOShakePosition(1f, 10f);
        }
    }
    
    public void UnlockCharacter(CharacterRaceAsset chr) {
        race.Unlock(chr);
    }
    
    public CharacterRaceAsset RaceAssetAtIndex(int i) {
        return (CharacterRaceAsset)race.AssetAtIndex(i);
    }
}
