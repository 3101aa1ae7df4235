/*
 * Runs the shop panel: real-money gem products plus gem, token and coin item lists split into gem,
 * card, item, helm, armor and shield tabs. Start builds one UI_IAPItemButton per entry of the five
 * item asset lists, keeps them in one flat array, and hides the panel silently. The Show tab
 * methods switch panels and clear the shared confirm area. An item button then calls ShowConfirm
 * with its purchase callback, which fills the stat preview and wires the confirm button to that
 * callback. InitIAP is called from outside for each store product.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class UI_IAP : MonoBehaviour
{
	public GameObject mainContainer;
	public Transform list;
	public Image alpha;
	public GameObject prefab;

    public GameObject gemsPanel;
    public GameObject cardsPanel;
    public GameObject helmPanel;
    public GameObject armorPanel;
    public GameObject itemsPanel;
    public GameObject shieldPanel;
    public GameObject gemButton;
    public GameObject cardButton;
    public GameObject helmButton;
    public GameObject armorButton;
    public GameObject itemButton;
    public GameObject shieldButton;

    public GameObject confirmPanel;
    public TextMeshProUGUI confirmTitle;
    public TextMeshProUGUI confirmDesc;
    public Button confirmButton;

    public TextMeshProUGUI confirmStats_Dmg;
    public TextMeshProUGUI confirmStats_Def;
    public TextMeshProUGUI confirmStats_MATk;
    public TextMeshProUGUI confirmStats_Hp;
    public TextMeshProUGUI confirmStats_Mp;
    public TextMeshProUGUI confirmStats_Sta;

    public IAPItemAssetList itemiap;
    public GameObject itemiapPrefab;
    public Transform itemiapList;
    public IAPItemAssetList equipItemiap;
    public GameObject equipItemiapPrefab;
    public Transform equipItemiapList;
    public IAPItemAssetList helmItemiap;
    public GameObject helmItemiapPrefab;
    public Transform helmItemiapList;
    public IAPItemAssetList armorItemiap;
    public GameObject armorItemiapPrefab;
    public Transform armorItemiapList;
    public IAPItemAssetList shieldItemiap;
    public GameObject shieldItemiapPrefab;
    public Transform shieldItemiapList;

    /// <summary>
    /// Read nowhere in this class.
    /// </summary>
    IAPItemAsset currentIAP;

    /// <summary>
    /// The listener most recently added to confirmButton; ShowConfirm replaces it on every call.
    /// </summary>
    UnityAction callback;
    /// <summary>
    /// Holds the buttons of all five lists in order items, equipment, helm, armor, shield;
    /// ShowConfirm uses it to clear every highlight.
    /// </summary>
    UI_IAPItemButton[] iapItems;

	// Use this for initialization
	void Start ()
	{
        // The buttons must be built before Hide, and before any ShowConfirm, which walks iapItems.
        SetupItemIap();
		Hide(false);
	}

    void SetupItemIap() {
        // The array size is the total of all five lists, and count keeps running across the loops,
        // so each list fills the slots after the previous one.
        iapItems = new UI_IAPItemButton[itemiap.iap.Count + equipItemiap.iap.Count + helmItemiap.iap.Count + armorItemiap.iap.Count + shieldItemiap.iap.Count];

        int count = 0;

        for (int i = 0; i < itemiap.iap.Count; ++i) {
            GameObject go = Instantiate(itemiapPrefab);
            go.transform.SetParent(itemiapList, false);
            iapItems[count] = go.GetComponent<UI_IAPItemButton>();
            // Each button gets the item, its three prices and the quantity; the button picks the
            // currency from whichever price is set.
            iapItems[count].Init(itemiap.iap[i].item, itemiap.iap[i].gemCost, itemiap.iap[i].coinCost, itemiap.iap[i].survivalCost, itemiap.iap[i].quantity);
            count++;
        }

        for (int i = 0; i < equipItemiap.iap.Count; ++i)
        {
            GameObject go = Instantiate(equipItemiapPrefab);
			go.transform.SetParent(equipItemiapList, false);
            iapItems[count] = go.GetComponent<UI_IAPItemButton>();
            iapItems[count].Init(equipItemiap.iap[i].item, equipItemiap.iap[i].gemCost, equipItemiap.iap[i].coinCost, equipItemiap.iap[i].survivalCost, equipItemiap.iap[i].quantity);
			count++;
        }

        for (int i = 0; i < helmItemiap.iap.Count; ++i)
        {
            GameObject go = Instantiate(helmItemiapPrefab);
            go.transform.SetParent(helmItemiapList, false);
            iapItems[count] = go.GetComponent<UI_IAPItemButton>();
            iapItems[count].Init(helmItemiap.iap[i].item, helmItemiap.iap[i].gemCost, helmItemiap.iap[i].coinCost, helmItemiap.iap[i].survivalCost, helmItemiap.iap[i].quantity);
            count++;
        }

        for (int i = 0; i < armorItemiap.iap.Count; ++i)
        {
            GameObject go = Instantiate(armorItemiapPrefab);
            go.transform.SetParent(armorItemiapList, false);
            iapItems[count] = go.GetComponent<UI_IAPItemButton>();
            iapItems[count].Init(armorItemiap.iap[i].item, armorItemiap.iap[i].gemCost, armorItemiap.iap[i].coinCost, armorItemiap.iap[i].survivalCost, armorItemiap.iap[i].quantity);
            count++;
        }

        for (int i = 0; i < shieldItemiap.iap.Count; ++i)
        {
            GameObject go = Instantiate(shieldItemiapPrefab);
            go.transform.SetParent(shieldItemiapList, false);
            iapItems[count] = go.GetComponent<UI_IAPItemButton>();
            iapItems[count].Init(shieldItemiap.iap[i].item, shieldItemiap.iap[i].gemCost, shieldItemiap.iap[i].coinCost, shieldItemiap.iap[i].survivalCost, shieldItemiap.iap[i].quantity);
            count++;
        }
    }

	public void Show()
	{
        // Show toggles: calling it while the panel is open closes it through Hide.
        if (mainContainer.activeInHierarchy) {
            Hide();
        } else {
            MyAnalytics.LogClick("ShowIAP", "Click");

            GameController.instance.sound.PlayClick();

            // The backdrop starts from the faded-black color and fades its alpha to 0.85 over 0.3
            // s.
            alpha.color = Definitions.m_FadedBlack;
            alpha.enabled = true;
            alpha.DOFade(0.85f, 0.3f);

            mainContainer.SetActive(true);
        }

	}

	public void Hide(bool sound = true)
	{
        if (sound)
		    GameController.instance.sound.PlayClick();

		// The backdrop is switched off at once, with no fade out.
		alpha.enabled = false;

		mainContainer.SetActive(false);
        // Each Hide resets the panel to the gems tab, silently, so the next Show opens there.
        ShowGems(false);

        // Shows every tab button again, undoing any earlier GemsOnly.
        gemButton.SetActive(true);
        cardButton.SetActive(true);
        itemButton.SetActive(true);
        helmButton.SetActive(true);
        armorButton.SetActive(true);
        shieldButton.SetActive(true);
    }

    /// <summary>
    /// Leaves only the gem tab button visible; the next Hide shows the rest again.
    /// </summary>
    public void GemsOnly() {
        gemButton.SetActive(true);
        cardButton.SetActive(false);
        itemButton.SetActive(false);
        helmButton.SetActive(false);
        armorButton.SetActive(false);
        shieldButton.SetActive(false);
    }

    public void InitIAP(Product product, string id, int index) {
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(list, false);
        // index decides the gem art on the new button, as set up in UI_IAPButton.Init.
        go.GetComponent<UI_IAPButton>().Init(product, id, index);
    }

    public void ShowGems(bool sound = true) {
        if (sound)
            GameController.instance.sound.PlayClick();

        gemsPanel.SetActive(true);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        // The gems tab is the only one that hides the confirm area, since store products are
        // bought through their own buttons.
        confirmPanel.SetActive(false);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
    }

    public void ShowCards() {
        MyAnalytics.LogClick("ShowIAPEquipItems", "Click");

        GameController.instance.sound.PlayClick();

        gemsPanel.SetActive(false);
        cardsPanel.SetActive(true);
        itemsPanel.SetActive(false);
        // Each item tab shows the confirm area but clears it, so no earlier selection can be
        // confirmed across tabs.
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
        ResetConfirm();
    }

    public void ShowArmor() {
        MyAnalytics.LogClick("ShowIAPArmorItems", "Click");

        GameController.instance.sound.PlayClick();

        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(true);
        shieldPanel.SetActive(false);
        ResetConfirm();
    }

    public void ShowHelm() {
        MyAnalytics.LogClick("ShowIAPHelmItems", "Click");

        GameController.instance.sound.PlayClick();

        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(true);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
        ResetConfirm();
    }

    public void ShowItems() {
        ResetConfirm();
        MyAnalytics.LogClick("ShowIAPItems", "Click");

        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(true);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
    }

    public void ShowShields()
    {
        ResetConfirm();
        MyAnalytics.LogClick("ShowShieldItems", "Click");

        GameController.instance.sound.PlayClick();

        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(true);
    }

    void ResetConfirm() {
        // Removing the listeners and disabling the button means nothing can be bought until an
        // item button calls ShowConfirm again.
        confirmButton.onClick.RemoveAllListeners();
        confirmTitle.text = string.Empty;
        confirmDesc.text = string.Empty;
        confirmStats_Hp.text = Definitions.HpStr(0);
        confirmStats_Mp.text = Definitions.MpStr(0);
        confirmStats_Sta.text = Definitions.StaminaStr(0);
        confirmStats_Dmg.text = Definitions.AtkStr(0);
        confirmStats_MATk.text = Definitions.MAtkStr(0);
        confirmStats_Def.text = Definitions.DefStr(0);
        confirmButton.interactable = false;
    }

    public void ShowConfirm(ItemAsset item, Action callback) {
        // Clears every item button's highlight; the clicked button turns its own back on after
        // this call.
        for (int i = 0; i < iapItems.Length; ++i) {
            iapItems[i].bg.SetActive(false);
        }

        confirmButton.interactable = true;
        confirmTitle.text = item.Title;
        confirmDesc.text = item.Desc;
        confirmStats_Hp.text = Definitions.HpStr(item.extraHP);
        confirmStats_Mp.text = Definitions.MpStr(item.extraMP);
        confirmStats_Sta.text = Definitions.StaminaStr(item.extraStam);
        confirmStats_Dmg.text = Definitions.AtkStr(item.extraAtk);

        // For items with ammo, the magic attack shown adds the ammo's melee attack to the item's
        // extra magic attack, for example 12 + 3 gives 15.
        if (item.ammo != null) {
            confirmStats_MATk.text = Definitions.MAtkStr(item.ammo.MeleeAttack + item.extraMagicAtk);
        } else {
            confirmStats_MATk.text = Definitions.MAtkStr(item.extraMagicAtk);
        }

        confirmStats_Def.text = Definitions.DefStr(item.extraDef);
        // Clearing first keeps a single listener, so one confirm click runs only the last selected
        // item's purchase.
        confirmButton.onClick.RemoveAllListeners();
        // Wraps the System.Action in a UnityAction, the type the button's onClick takes.
        this.callback = (() => { callback(); });
        confirmButton.onClick.AddListener(this.callback);
    }
}
