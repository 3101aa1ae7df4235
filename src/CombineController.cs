/*
 * Drives a crafting panel where two required ingredients, an optional third and an optional
 * enhancement scroll are placed in slots and matched against a recipe list. AddToCombine fills a
 * slot and empties any other ingredient slot holding the same asset; CheckCombine then finds a
 * recipe matching the first two items in either order and updates the title, product image and
 * success text. Combine checks that the inventory holds each placed item, BeginCombine rolls for
 * success, and CombineIt plays a shake tween whose completion consumes the items and adds the
 * product or a fail item. canCombine blocks input from the roll until the tween ends, and the
 * inventory is saved when the roll is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CombineController : MonoBehaviour
{
    #region RECIPE Section

    public CombineRecipeList combinationList;

    #endregion

    public GameObject mainContainer;
    public TextMeshProUGUI title;
    public TextMeshProUGUI success;
    public Image productImg;
    public Transform productTransform;
    public GameObject combineBuffer;

    public TextMeshProUGUI combineListTitle;
    public GameObject combineListContainer;
    public GameObject combineListPrefab;
    public Transform combineActualList;

    public UI_CombineSlot slot1;
    public UI_CombineSlot slot2;
    public UI_CombineSlot slotS;
    public UI_CombineSlot scrollSlot;
    public Button combineButton;

    public ItemAsset failAsset;

    [SerializeField]
    private ItemAsset combineScroll;  //enhancement scroll for combining

    /// <summary>
    /// s1, s2 and s3 mirror slot1, slot2 and slotS; sSlot mirrors scrollSlot.
    /// </summary>
    ItemAsset s1, s2, s3, sSlot;                   //aux variable to hold items per slot
    ItemAsset previewProduct;
    CombineRecipe recipe;

    /// <summary>
    /// Set by UsingBook and cleared whenever an ingredient slot changes; while set it adds 50
    /// points to the success rate.
    /// </summary>
    bool usingBook;

    bool[] unlocked;
    /// <summary>
    /// False from the start of a combine until its tween completes or Clear runs; AddToCombine and
    /// Combine ignore input meanwhile.
    /// </summary>
    private bool canCombine = true;
    List<UI_RecipeCombinationRow> recipeRows = new List<UI_RecipeCombinationRow>();

    void Save()
    {

    }

    void Awake()
    {
        // One row per recipe is built once here; ShowRecipeList later filters them by tier.
        for (var i = 0; i < combinationList.recipes.Count; i++)
        {
            GameObject r = Instantiate(combineListPrefab);
            r.transform.SetParent(combineActualList, false);
            recipeRows.Add(r.GetComponent<UI_RecipeCombinationRow>());
            recipeRows[i].Init(combinationList.recipes[i], true);
        }

        mainContainer.SetActive(false);
        combineListContainer.SetActive(false);
        
    }

    void Start()
    {
        combineButton.interactable = false;
        productImg.enabled = false;
    }

    public void SetCombineListTitle(string title)
    {
        combineListTitle.text = title;
    }

    /// <summary>
    /// Slot indexes 0, 1 and 2 are ingredients and 4 is the scroll; any other index returns without
    /// a recheck. Placing an asset already in another ingredient slot moves it: putting item A in
    /// slot 1 while slot 0 holds A empties slot 0.
    /// </summary>
    public void AddToCombine(int slotIndex, ItemAsset asset)
    {
        if (!canCombine)
            return;
        GameController.instance.sound.PlaySfx(Sfx.combineSlot);
        switch (slotIndex)
        {
            case 0:
                usingBook = false;
                s1 = asset;
                slot1.UpdateSlot(asset == null ? null : asset.sprite);

                if (s1 == s2)
                {
                    s2 = null;
                    slot2.UpdateSlot(null);
                }

                if (s1 == s3)
                {
                    s3 = null;
                    slotS.UpdateSlot(null);
                }
                break;

            case 1:
                usingBook = false;
                s2 = asset;
                slot2.UpdateSlot(asset == null ? null : asset.sprite);

                if (s1 == s2)
                {
                    s1 = null;
                    slot1.UpdateSlot(null);
                }

                if (s2 == s3)
                {
                    s3 = null;
                    slotS.UpdateSlot(null);
                }

                break;

            case 2:
                usingBook = false;
                s3 = asset;
                slotS.UpdateSlot(asset == null ? null : asset.sprite);

                if (s1 == s3)
                {
                    s1 = null;
                    slot1.UpdateSlot(null);
                }

                if (s2 == s3)
                {
                    s2 = null;
                    slot2.UpdateSlot(null);
                }

                break;
            case 4:
                // A non-scroll item, or null, dropped on the scroll slot empties it.
                if (asset == null || !asset.Scroll)
                {
                    sSlot = null;
                    scrollSlot.UpdateSlot(null);
                }
                else
                {
                    sSlot = asset;
                    scrollSlot.UpdateSlot(asset.sprite);
                }
                break;
            default:

                return;
        }

        // Every accepted change recomputes the recipe, so the scroll bonus shown in the success
        // text also refreshes.
        CheckCombine();
    }

    public void UsingBook()
    {
        usingBook = true;
        // The text refreshes only when a recipe is matched; an unknown pairing keeps showing
        // "???".
        if (recipe != null)
            UpdateSuccessText();
    }

    #region configuring visibility of panel

    public void Show()
    {
        // A combine still shaking ends first, so it sees whether the panel was closed before the
        // slots are cleared.
        productTransform.DOComplete();
        mainContainer.SetActive(true);
        combineBuffer.SetActive(true);
        Clear();
        combineListContainer.SetActive(false);
    }

    public void Hide()
    {
        // The panel is cleared only if it was open; a combine still shaking sees the closed panel
        // in its completion and clears itself.
        if (mainContainer.activeInHierarchy)
        {
            mainContainer.SetActive(false);
            Clear();
        }
        combineBuffer.SetActive(false);
    }

    public void ShowRecipeList(CombineTier tier)
    {
        combineListContainer.SetActive(true);

        ///show
        for (var i = 0; i < recipeRows.Count; i++)
        {
            recipeRows[i].Show(tier);
        }

        // The recipe list replaces the combine panel rather than sitting over it.
        mainContainer.SetActive(false);
        combineBuffer.SetActive(false);
    }

    public void HideRecipeList()
    {
        combineListContainer.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Slots 0 to 3 show item info only while a recipe is matched; slot 4 empties the scroll slot
    /// whether or not one is.
    /// </summary>
    public void ShowProductInfo(int slot)
    {
        if (recipe != null)
        {
            switch (slot)
            {
                //show slot 1 info
                case 0:
                    if (s1 != null)
                    {
                        GameController.instance.sound.PlayClick();
                        GameController.instance.hud.itemInfo.Show(s1);
                    }
                    break;
                //show slot 2 info
                case 1:
                    if (s2 != null)
                    {
                        GameController.instance.sound.PlayClick();
                        GameController.instance.hud.itemInfo.Show(s2);
                    }
                    break;
                //show slot s info
                case 2:
                    if (s3 != null)
                    {
                        GameController.instance.sound.PlayClick();
                        GameController.instance.hud.itemInfo.Show(s3);
                    }
                    break;
                //show product
                case 3:
                    GameController.instance.sound.PlayClick();
                    GameController.instance.hud.itemInfo.Show(recipe.product);
                    break;
            }
        }
        if (slot == 4)
        {
            AddToCombine(4, null);
            GameController.instance.sound.PlaySfx(Sfx.combineSlot);
        }
    }

    /// <summary>
    /// Resets every selection, the preview and canCombine, and disables the button.
    /// </summary>
    void Clear()
    {
        s1 = null;
        s2 = null;
        s3 = null;
        sSlot = null;
        slot1.UpdateSlot(null);
        slot2.UpdateSlot(null);
        slotS.UpdateSlot(null);
        scrollSlot.UpdateSlot(null);
        productImg.enabled = false;
        canCombine = true;
        title.text = string.Empty;
        success.text = string.Empty;
        combineButton.interactable = false;
        recipe = null;

    }

    /// <summary>
    /// With checkOnly true and both ingredients still set, nothing changes and the previous recipe
    /// and text stay; CombineIt passes true unless a scroll was consumed.
    /// </summary>
    void CheckCombine(bool checkOnly = false)
    {
        //check which recipe should have been the input
        if (s1 == null || s2 == null)
        {
            productImg.enabled = false;
            title.text = string.Empty;
            success.text = string.Empty;
            combineButton.interactable = false;
            recipe = null;
        }
        else
        {
            if (!checkOnly)
            {
                combineButton.interactable = true;
                // The button is enabled even when no recipe matches; combining then yields the
                // fail item.
                UpdateRecipe(FindRecipeIndex());
            }
        }
    }

    void UpdateRecipe(int index)
    {

        //look for item 1, 2,3 in the database
        if (index == -1)
        {
            title.text = GameController.instance.lang.Translate(Definitions.kCombineUnknown);
            success.text = "???";
            productImg.enabled = false;
            recipe = null;
        }
        else
        {
            recipe = GetRecipeAtIndex(index);
            title.text = recipe.product.Title;
            UpdateSuccessText();
            productImg.enabled = true;
            productImg.sprite = recipe.product.sprite;
        }
    }

    void UpdateSuccessText()
    {
        // Shows the base rate from SuccessRate(false) and appends the bonuses separately; a base
        // of 40 with book and scroll reads as 40 plus an 85 addition.
        success.text = GameController.instance.lang.Translate(Definitions.kCombineSuccess).Replace("%d", SuccessRate(false).ToString());
        int percent = 0;
        if (usingBook)
            percent += 50;
        // Only the configured combine scroll counts; any other scroll in sSlot gives no bonus.
        if (sSlot == combineScroll)
            percent += 35;

        if (percent > 0)
            success.text += Definitions.AdditionalSuccess(percent);
    }

    float SuccessRate(bool calculate)
    {
        // Example: a base of 40 with the scroll and book gives 125 when calculate is true, so that
        // roll always succeeds.
        return recipe.success + ((calculate && sSlot == combineScroll) ? 35 : 0) + ((calculate && usingBook) ? 50 : 0);
    }

    /// <summary>
    /// Matches item1 and item2 in either order; the third must match exactly, and a null s3 matches
    /// only recipes whose item3 is null. The first match in list order wins.
    /// </summary>
    int FindRecipeIndex()
    {
        for (var i = 0; i < combinationList.recipes.Count; i++)
        {
            if (combinationList.recipes[i].item1 == s1
                && combinationList.recipes[i].item2 == s2)
            {
                if (s3 != null && combinationList.recipes[i].item3 == s3)
                    return i;
                if (s3 == null && combinationList.recipes[i].item3 == null)
                    return i;
            }

            if (combinationList.recipes[i].item1 == s2 && combinationList.recipes[i].item2 == s1)
            {
                if (s3 != null && combinationList.recipes[i].item3 == s3)
                    return i;
                if (s3 == null && combinationList.recipes[i].item3 == null)
                    return i;
            }
        }
        return -1;
    }

    void UnlockRecipe(int index)
    {
    }

    CombineRecipe GetRecipeAtIndex(int index)
    {
        return (index == -1 ? null : combinationList.recipes[index]);
    }

    public void Combine()
    {
        if (!canCombine)
            return;
        //CHECK IF WE HAVE THE ITEMS
        bool proceed = true;
        // A missing first or second ingredient only plays the slot sound and stops.
        if (s1 == null)
        {
            GameController.instance.sound.PlaySfx(Sfx.combineSlot);
            return;
        }

        // Each placed item needs at least one unit in the inventory; every missing one gets its
        // own message before the combine is refused.
        if (GameController.instance.hud.inventory.SlotIndexWithItemQuantity(s1.id, 1) == -1)
        {
            GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kMissingItem).Replace("%s", s1.Title), false);
            proceed = false;
        }

        if (s2 == null)
        {
            GameController.instance.sound.PlaySfx(Sfx.combineSlot);
            return;
        }

        if (GameController.instance.hud.inventory.SlotIndexWithItemQuantity(s2.id, 1) == -1)
        {
            GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kMissingItem).Replace("%s", s2.Title), false);
            proceed = false;
        }

        //this is not required
        if (s3 != null)
        {
            if (GameController.instance.hud.inventory.SlotIndexWithItemQuantity(s3.id, 1) == -1)
            {
                GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kMissingItem).Replace("%s", s3.Title), false);
                proceed = false;
            }
        }

        if (!proceed)
        {
            GameController.instance.sound.PlaySfx(Sfx.combineSlot);
            return;
        }

        BeginCombine();
    }

    void BeginCombine()
    {
        canCombine = false;
        if (recipe != null)
        {
            // The integer Random.Range(0, 101) gives 0 to 100, and success needs the rate to
            // exceed the roll: a rate of 40 succeeds on rolls 0 to 39, 40 times in 101.
            bool success = ((SuccessRate(true)) > UnityEngine.Random.Range(0, 101));
            // When GameController.fingHacker is set, the roll is replaced by a 1-in-100 chance.
            if (GameController.fingHacker)
                success = UnityEngine.Random.Range(0, 100) < 1;
            CombineIt(success, recipe.product, recipe.quantity, recipe.successSound, recipe.failSound);
            MyAnalytics.LogCombine(recipe.product.title);
        }
        else
        {
            // With no recipe matched, the combine always "succeeds" and yields one failAsset.
            CombineIt(true, failAsset, 1, Sfx.combineSuccess, Sfx.combineFail);
        }

        // Saved right after the roll, before the tween's completion removes or adds items.
        GameController.instance.hud.inventory.Save();
    }

    void CombineIt(bool success, ItemAsset product, int quantity, Sfx successSound, Sfx failSound)
    {
        // Stays true unless a scroll is consumed; in that case the preview is recomputed without
        // it.
        bool checkOnly = true;

        GameController.instance.sound.PlaySfx(Sfx.combining);

        // A 0.75-second shake; results are applied in OnComplete, which DOComplete in Show can
        // force early.
        productTransform.DOShakePosition(0.75f, 8f, 10, 90, false, true).OnComplete(()=> {
            // If the panel was closed during the shake, the result is discarded with the inventory
            // untouched, and Clear resets canCombine.
            if (!mainContainer.activeInHierarchy)
            {
                Clear();
                return;
            }

            canCombine = true;
            //remove the items
            if (success)
            {
                // Items are consumed only if the product fits; with a full inventory nothing is
                // removed and a message shows.
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity, false))
                {
                    RemoveItems(s1.id, 1);
                    RemoveItems(s2.id, 2);
                    // On success the third item is consumed only if the recipe uses it; on failure
                    // it is consumed whenever one is placed.
                    if (s3 != null && recipe != null && recipe.item3 == s3)
                        RemoveItems(s3.id, 3);

                    if (sSlot != null)
                    {
                        checkOnly = false;
                        RemoveItems(sSlot.id, 4);
                    }

                    CheckCombine(checkOnly);
                    GameController.instance.sound.PlaySfx(successSound);
                }
                else
                {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText, true);
                }
            }
            else
            {
                RemoveItems(s1.id, 1);
                RemoveItems(s2.id, 2);

                if (s3 != null)
                    RemoveItems(s3.id, 3);
                if (sSlot != null)
                {
                    checkOnly = false;
                    RemoveItems(sSlot.id, 4);
                }
                
                CheckCombine(checkOnly);
                // A failure always adds one failAsset, whatever the recipe.
                GameController.instance.hud.inventory.AddToInventory(failAsset, 1, false);
                GameController.instance.hud.message.Show(Definitions.kCombineFailed, true);
                GameController.instance.sound.PlaySfx(failSound);
            }
        });

    }

    /// <summary>
    /// Removes one unit; when the inventory's RemoveItems returns false, the slot given by the
    /// number is emptied, with 1 to 3 as ingredients and 4 as the scroll, unlike the 0-based
    /// indexes of AddToCombine.
    /// </summary>
    void RemoveItems(int itemId, int slot)
    {
        if (!GameController.instance.hud.inventory.RemoveItems(itemId, 1))
        {
            if (slot == 1)
            {
                s1 = null;
                slot1.UpdateSlot(null);
            }
            else if (slot == 2)
            {
                s2 = null;
                slot2.UpdateSlot(null);
            }
            else if (slot == 3)
            {
                s3 = null;
                slotS.UpdateSlot(null);
            }
            else if (slot == 4)
            {
                sSlot = null;
                scrollSlot.UpdateSlot(null);
            }


        }
    }
}
