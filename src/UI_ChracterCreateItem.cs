/*
 * Carousel over one list of creation assets of type Pet, Race or Variant. Each entry's unlock flag
 * starts from the asset's locked setting, saved unlocks are merged in on Awake, and every Unlock
 * writes the whole array back. Left and Right wrap around the list. UpdateItem shows the title
 * plus either the description and a create button or ??? with a gem price and buy button. Race
 * carousels also refresh the character preview.
 */
using UnityEngine;
using TMPro;

public class UI_ChracterCreateItem : MonoBehaviour {
    public enum CharacterCreateType { Pet, Race, Variant };
    public CharacterCreateType type;
    
    public CharacterCreateAsset[] assetList;
    bool[] unlocked;
    public UI_CharacterCreate charCreate;
    
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;
    public GameObject createButton;
    public GameObject buyButton;
    public TextMeshProUGUI buyCost;
    
    int currentIndex = 0;
    string savePath;

    void Awake() {
        unlocked = new bool[assetList.Length];
        for (int i = 0; i < unlocked.Length; i++) {
            unlocked[i] = !assetList[i].locked;
        }
        // Each type saves separately: Race is enum value 1, so its flags go under create_1.
        savePath = Definitions.m_CharacterSavePath + "&tag=create_" + (int)type;
        Load();
    }
    
    public void Unlock(CharacterCreateAsset chr, bool update=false) {
        for (int i = 0; i < assetList.Length; i++) {
            // Assets are matched by reference, so an asset not in the list changes and saves
            // nothing.
            if (assetList[i] == chr) {
                unlocked[i] = true;
                Save();
                if (update)
                    UpdateItem();
                break;
            }
        }
    }
    
    void Save() {
        ES2.Save<bool>(unlocked, savePath);
    }
    
    void Load() {
        if (ES2.Exists(savePath)) {
            bool[] tmp = ES2.LoadArray<bool>(savePath);
            for (int i = 0; i < tmp.Length; i++) {
                // Saved values only add unlocks; a saved false never locks an asset that is
                // unlocked by default.
                if (tmp[i]) {
                    unlocked[i] = true;
                }
            }
        }
    }
    
    void Start() {
        UpdateItem();
    }
    
    public void Left() {
        GameController.instance.sound.PlayClick();
        currentIndex--;
        if (currentIndex < 0) {
            // Left from index 0 wraps to the last entry, and Right from the last wraps back to 0.
            currentIndex = assetList.Length - 1;
        }
        UpdateItem();
    }
    
    public void Right() {
        GameController.instance.sound.PlayClick();
        currentIndex++;
        if (currentIndex >= assetList.Length) {
            currentIndex = 0;
        }
        UpdateItem();
    }

    public int Index {
        get {
            return currentIndex;
        }
    }
    
    public bool CurrentUnlocked {
        get {
            return unlocked[currentIndex];
        }
    }
    
    public CharacterCreateAsset AssetAtIndex(int i) {
        return assetList[i];
    }
    
    public CharacterRaceAsset CurrentCharacter {
        get {
            return (CharacterRaceAsset)AssetAtIndex(Index);
        }
    }
    
    void UpdateItem() {
        title.text = assetList[currentIndex].Title;
        
        if (unlocked[currentIndex]) {
            desc.text = assetList[currentIndex].Desc;
            createButton.SetActive(true);
            buyButton.SetActive(false);
        } else {
            desc.text = "???";
            createButton.SetActive(false);
            buyButton.SetActive(true);
            // Locked entries are cast to CharacterRaceAsset to read the price, so every locked
            // entry must be one.
            buyCost.text = Definitions.GemPrice(((CharacterRaceAsset)assetList[currentIndex]).gemValue);
        }

        if (type == CharacterCreateType.Race) {
             charCreate.UpdatePreview((CharacterRaceAsset)assetList[currentIndex], unlocked[currentIndex]);
        }
    }
}
