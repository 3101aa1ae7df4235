/*
 * Stores items in a chest of several boxes. All boxes share one flat items array of slots * BOXES
 * entries, and a single row of UI slots shows whichever slice currentBox selects. Awake builds the
 * array and the slot widgets, Start calls Load to fill the items and lock flags from ES2, and
 * UpdateSlot, ClearExactSlot and UnlockBox write changes back. Load also checks quantities of
 * certain asset ids and may call goods.ManWTF. Box 0 starts open and the other boxes are opened by
 * spending gems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Storage : MonoBehaviour {
    /// <summary>
    /// Sizes boxLocked, items and the loop in UpdateBoxColor, so boxButtons must hold at least this
    /// many images.
    /// </summary>
    private const int BOXES = 6;
    public Transform actualList;
    public GameObject storageSlotPrefab;
    public GameObject mainContainer;
    public GameObject unlockedPanel;
    public GameObject lockedPanel;
    public GameObject combineBuffer;
    public TextMeshProUGUI lockedText;
    public Image[] boxButtons;
    /// <summary>
    /// Slots per box and the number of UI slots built in Awake; it must be set before Awake because
    /// it sizes items.
    /// </summary>
    public int slots = 5;
    public bool locked;
    private List<UI_ChestSlot> chestSlots = new List<UI_ChestSlot>();
    private int currentBox;
    /// <summary>
    /// Box b occupies indices b*slots to b*slots+slots-1; with slots = 5, slot 3 of box 2 is index
    /// 13.
    /// </summary>
    private InventoryItem[] items;
    private bool[] boxLocked = new bool[BOXES];
    private string savePath;
    private string lockedSavePath;

    /// <summary>
    /// Copies the saved items in by index, looks up the asset for each id other than -1 and 0, and
    /// refreshes the first slots UI entries without saving. When fingHacker is false and
    /// goods.Purchased() is false, quantity tiers paired with HowOldAreYou() limits lead to ManWTF
    /// calls.
    /// </summary>
    public void Load () {
        int silver = 0;

        if (ES2.Exists(savePath)) {
            InventoryItem[] collection = ES2.LoadArray<InventoryItem>(savePath);

            for (int i = 0; i < collection.Length; i ++) {
                items[i] = collection[i];
                items[i].useQty = collection[i].quantity;

                if (items[i].assetId != -1 && items[i].assetId != 0) {
                    items[i].asset = GameController.instance.itemList.Item(items[i].assetId);
                
                    // The three tiers are separate ifs, so more than one can fire: quantity 99
                    // with HowOldAreYou() at 0.1 calls ManWTF three times.
                    if (!GameController.fingHacker && items[i].assetId == 1846036) {
                        if (items[i].quantity > 10 && !GameController.instance.goods.Purchased() && GameController.instance.HowOldAreYou() < 0.2f) {
                            GameController.instance.goods.ManWTF();
                        }

                        if (items[i].quantity > 50 && !GameController.instance.goods.Purchased() && GameController.instance.HowOldAreYou() < 5) {
                            GameController.instance.goods.ManWTF();
                        }

                        if (items[i].quantity >= 99 && !GameController.instance.goods.Purchased() && GameController.instance.HowOldAreYou() < 10) {
                            GameController.instance.goods.ManWTF();
                        }
                    }

                    if (!GameController.fingHacker && items[i].assetId == 1846035) {
                        if (items[i].quantity > 50 && !GameController.instance.goods.Purchased() && GameController.instance.HowOldAreYou() < 4) {
                            GameController.instance.goods.ManWTF();
                        }
                    }

                    if (!GameController.fingHacker) {
                        if (items[i].assetId == -815272) {
                            // silver adds up across every loaded item and is checked once after
                            // the loop.
                            silver += items[i].quantity;
                        }
                    }
                    
                    // Non-equipment stacks over stackSize are set to 1, not to stackSize: 40 with
                    // a stackSize of 20 becomes 1.
                    if (!items[i].asset.Equipment) {
                        if (items[i].quantity > GameController.instance.itemList.Item(items[i].asset).stackSize) {
                            items[i].quantity = 1;
                            items[i].useQty = 1;
                        }
                    }

                    if (!GameController.fingHacker && !GameController.instance.goods.Purchased()) {
                        if (items[i].assetId == 1490879) {
                            if (items[i].quantity > 1000 && GameController.instance.HowOldAreYou() < 4) {
                                GameController.instance.goods.ManWTF();
                            }
                        }

                        if (items[i].asset.type == ItemType.characterCard) {
                            if (items[i].quantity > 25 && GameController.instance.HowOldAreYou() < 3) {
                                GameController.instance.goods.ManWTF();
                            }
                        }
                    }
                }

                // UpdateSlot reads through Items, which offsets by currentBox, and false skips
                // saving during the load.
                if (i < slots) {
                    UpdateSlot(i, false);
                }
            }
        }

        // An else-if chain, so at most one tier fires. With silver at 200000 and HowOldAreYou() at
        // 1.5, the first test fails on silver and the second matches.
        if (!GameController.fingHacker && !GameController.instance.goods.Purchased()) {
            if (silver > 500000 && GameController.instance.HowOldAreYou() < 3) {
                GameController.instance.goods.ManWTF();
            } else if (silver > 150000 && GameController.instance.HowOldAreYou() < 2) {
                GameController.instance.goods.ManWTF();
            } else if (silver > 50000 && GameController.instance.HowOldAreYou() < 1) {
                GameController.instance.goods.ManWTF();
            }
        }

        // Saved flags overwrite the defaults that Awake set, index by index.
        if (ES2.Exists(lockedSavePath)) {
            bool[] collection = ES2.LoadArray<bool>(lockedSavePath);
            for (int i = 0; i < collection.Length; i ++) {
                boxLocked[i] = collection[i];
            }

            if (!GameController.fingHacker && !boxLocked[4] && !GameController.instance.goods.Purchased() && GameController.instance.HowOldAreYou() < 3) {
                GameController.instance.goods.ManWTF();
            }
        }
    }

    /// <summary>
    /// Copies each Quantity into quantity before serializing, so the file holds current values for
    /// every box, not just the shown one.
    /// </summary>
    public void Save () {
        for (int i = 0; i < items.Length; i ++) {
            items[i].quantity = items[i].Quantity;
        }

        ES2.Save(items, savePath);
    }

    /// <summary>
    /// Runs before Load in Start. It sets the save paths, locks boxes 1 and up, allocates every
    /// item and builds the UI slots. The green first button matches currentBox starting at 0.
    /// </summary>
    private void Awake () {
        savePath = Definitions.m_CharacterSavePath + "&tag=storage";
        lockedSavePath = Definitions.m_CharacterSavePath + "&tag=storagelocks";

        lockedPanel.SetActive(false);
        boxButtons[0].color = Color.green;

        for (int i = 1; i < BOXES; i++) {
            boxLocked[i] = true;
        }

        items = new InventoryItem[slots * BOXES];

        for (int i = 0; i < items.Length; i ++) {
            items[i] = new InventoryItem();
            if (i < slots) {
                GameObject child = Instantiate(storageSlotPrefab);
                chestSlots.Add(child.GetComponent<UI_ChestSlot>());
                child.transform.SetParent(actualList, false);
                child.name = "Slot_" + i;
            }
        }

        mainContainer.SetActive(false);
    }

    private void Start () {
        Load();
    }

    /// <summary>
    /// Maps a UI slot to the flat array: with slots = 5 and currentBox = 3, slot 2 reads items[17].
    /// </summary>
    public InventoryItem Items (int slot) {
        return items[slot + currentBox * slots];
    }

    /// <summary>
    /// Takes a box-relative index and neither redraws nor saves.
    /// </summary>
    public void ClearSlot (int i) {
        items[i + currentBox * slots] = new InventoryItem();
    }

    /// <summary>
    /// Takes an absolute index and redraws only when it lies in the shown box: with slots = 5, i =
    /// 12 is slot 2 of box 2. It then saves.
    /// </summary>
    public void ClearExactSlot (int i) {
        items[i] = new InventoryItem();
        if (i / slots == currentBox)
            chestSlots[i % slots].UpdateSlot(null, 0);
        Save();
    }

    public void SelectSlot (int slot, bool select) {
        DeselectAll();

        chestSlots[slot].Select(select);
    }

    /// <summary>
    /// CanUnlock has already deducted the gems. This marks the box open, redraws it through LoadBox
    /// and saves every lock flag.
    /// </summary>
    public void UnlockBox () {
        if (CanUnlock()) {
            GameController.instance.sound.PlaySfx(Sfx.gem);
            boxLocked[currentBox] = false;
            lockedPanel.SetActive(false);
            unlockedPanel.SetActive(true);
            LoadBox(currentBox);

            ES2.Save(boxLocked, lockedSavePath);

            MyAnalytics.LogGemExchange("UnlockStorage_" + currentBox, GameController.instance.goods.Gems);
        } else {
            GameController.instance.sound.PlayClick();
            GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems, true);
        }
    }

    /// <summary>
    /// Removes the price from goods before returning true. Box 0 is free, and an index outside 0–5
    /// keeps price 0. With 80 gems, box 3 leaves 5 gems and returns true; with 70 gems it returns
    /// false and takes nothing.
    /// </summary>
    private bool CanUnlock () {
        int price = 0;

        switch (currentBox) {
            case 0: return true;
            case 1: price = 5; break;
            case 2: price = 25; break;
            case 3: price = 75; break;
            case 4: price = 150; break;
            case 5: price = 400; break;
            default: break;
        }

        if (GameController.instance.goods.Gems >= price) {
            GameController.instance.goods.RemoveGems(price);
            return true;
        } else {
            return false;
        }
    }

    public void DeselectAll () {
        // Does nothing while the storage UI is inactive in the hierarchy.
        if (mainContainer.activeInHierarchy) {
            for (int i = 0; i < chestSlots.Count; i++) {
                chestSlots[i].Select(false);
            }
        }
    }

    /// <summary>
    /// i is a UI index; unless save is false, it saves both the storage and the whole game.
    /// </summary>
    public void UpdateSlot (int i, bool save = true) {
        if (Items(i).asset != null) {
            chestSlots[i].UpdateSlot(Items(i).asset.sprite, Items(i).Quantity);
        } else {
            chestSlots[i].UpdateSlot(null, 0);
        }

        if (save) {
            Save();
            GameController.instance.Save();
        }
    }

    public void Show () {
        mainContainer.SetActive(true);
        combineBuffer.SetActive(true);
    }

    public void Hide () {
        mainContainer.SetActive(false);
        combineBuffer.SetActive(false);
    }

    /// <summary>
    /// Selections clear only when the box changes. A locked box shows its price, and an open one
    /// redraws every slot.
    /// </summary>
    public void LoadBox (int box) {
        GameController.instance.sound.PlayClick();

        if (currentBox != box) {
            DeselectAll();
        }

        currentBox = box;
        UpdateBoxColor(box);

        if (boxLocked[box]) {
            lockedPanel.SetActive(true);
            unlockedPanel.SetActive(false);
            UpdateLockedText(box);
        } else {
            lockedPanel.SetActive(false);
            unlockedPanel.SetActive(true);

            for (int i = 0; i < slots; i++) {
                Sprite sprite = Items(i).asset == null ? null : Items(i).asset.sprite;
                chestSlots[i].UpdateSlot(sprite, Items(i).Quantity);
            }
        }
    }

    /// <summary>
    /// These prices repeat those in CanUnlock, so change both together; box 0 leaves the text
    /// unchanged.
    /// </summary>
    private void UpdateLockedText (int box) {
        switch (box) {
            case 0: break;
            case 1: lockedText.text = Definitions.GemPrice(5); break;
            case 2: lockedText.text = Definitions.GemPrice(25); break;
            case 3: lockedText.text = Definitions.GemPrice(75); break;
            case 4: lockedText.text = Definitions.GemPrice(150); break;
            case 5: lockedText.text = Definitions.GemPrice(400); break;
        }
    }

    private void UpdateBoxColor (int selected) {
        for (int i = 0; i < BOXES; i++) {
            if (selected == i) {
                boxButtons[i].color = Color.green;
            } else {
                boxButtons[i].color = Color.white;
            }
        }
    }

    /// <summary>
    /// This and InventorySlotItemQty take absolute indices, unlike Items.
    /// </summary>
    public int InventorySlotItemId (int i) {
        return items[i].assetId;
    }

    public int InventorySlotItemQty (int i) {
        return items[i].Quantity;
    }
}
