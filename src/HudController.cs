/*
 * Drives the game's screen UI: Awake sets the starting state, with the main menu shown and the
 * HUD, inventory and loading panels hidden. Most inventory-side screens go through ShowInventory,
 * which hides every inventory sub-panel, shows character info and then swaps between the game HUD
 * and the inventory HUD. Callers such as ShowSell, ShowTrade and ShowStorage then hide character
 * info and reveal their own panel. Sound, player, map, language and network systems are reached
 * through the GameController singleton. Leaving a game saves, disconnects and returns to the main
 * menu through a fixed sequence.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class HudController : MonoBehaviour {

	public InventoryManager inventory;
	public UI_Bar stamina;
	public UI_Bar hp; 
	public UI_Bar mp;

	public UI_Menu menu;
	public GameObject gameUI;
	public UI_CharacterCreate characterCreate;
	public UI_YesNoPrompt yesNoPrompt;

	public GameObject gameHUD;
	public GameObject inventoryHUD;
	public CraftingManager crafting;

	public UI_YesNoPrompt quitPrompt;
	public UI_Message message;
	public UI_CharacterInfo charInfo;
	public UI_Gameover gameover;

	public Image flash;

	public UI_Clock clock;
	public GameObject loading;
	public GameObject menuItems;

	public Image transition;
	public Storage storage;

	public CombineController combine;
	public UI_Status status;
	public UI_Teleporting teleport;

	public UI_SellScreen sellScreen;
	public ShopController shop;

	public UI_Conversation conversation;
	public UI_ItemInfo itemInfo;
	public UI_ItemInfo craftInfo;
	public UI_Gems uiGems;
	public UI_IAP uiIap;

	public UI_Chat chat;
	public UI_GiftSpinner giftSpinner;
	public GameObject freeSpinButton;
	public UI_Options options;

	public GameObject disconnectButton;
	public UI_DeathCountDown deathCountDown;
	public WorkBenchCraftingManager workbench;

	public ActionButton attackButton;
	public RectTransform canvasRect;

	public PlayerIndicatorController playerIndicator;

	public SalePromo salePromo;
	public GameObject suicideButton;
	public GameObject adForGemButton;

	public UI_PlayerList playerList;
	public GameObject playerListButton;
	public Image[] inventoryMenuBoxes;

	public UI_Trade trade;
	public UI_FriendRequest friendRequest;

	void Awake()
	{
		// Aspect ratios strictly between 1.3 and 1.4 (4:3 is about 1.33) switch the CanvasScaler
		// to an 800x670 reference resolution; any other aspect keeps the resolution already set on
		// the component.
		if(Camera.main.aspect < 1.4f && Camera.main.aspect > 1.3f)
		{
			GetComponent<CanvasScaler>().referenceResolution = new Vector2(800f, 670f);
		}
		menu.gameObject.SetActive(true);
		gameUI.SetActive(true);
		gameHUD.SetActive(false);
		inventoryHUD.SetActive(false);
		loading.SetActive(false);

		transition.gameObject.SetActive(false);
		teleport.Hide(false);
		shop.Hide();
		conversation.Hide();

		freeSpinButton.SetActive(false);
		disconnectButton.SetActive(false);
		adForGemButton.SetActive(false);
	}
	
	/// <summary>
	/// The show argument is never read. Each call toggles on whether inventoryHUD is active now.
	/// Every sub-panel is hidden and character info shown first, so callers only need to swap in
	/// their own panel afterwards.
	/// </summary>
	public void ShowInventory(bool show)
	{
		GameController.instance.sound.PlayClick();
		GameController.instance.player.StopMoving();
		UpdateBoxColor (0);
		sellScreen.Hide();
		storage.Hide();
		crafting.Hide();
		charInfo.Show();
		combine.Hide();
		shop.Hide();
		combine.HideRecipeList();
		workbench.Hide();
		trade.Hide();
		// The inventory is open, so close it: restore the game HUD, close the inventory and bring
		// the chat actions back.
		if(inventoryHUD.activeInHierarchy)
		{
			gameHUD.SetActive (true);
			inventoryHUD.SetActive(false);
			inventory.Close();
			chat.HideActions(false);
		}else
		{
			menuItems.SetActive(true);
			gameHUD.SetActive (false);
			inventoryHUD.SetActive(true);
			chat.HideActions(true);
		}
	}

	public void ShowSell ()
	{
		// ShowInventory has just shown character info and the menu items, so both are hidden here
		// to leave only the sell screen.
		ShowInventory(true);
		charInfo.Hide();
		sellScreen.Show();
		menuItems.SetActive(false);
	}

	public void ShowShop(ItemAsset[] items)
	{
		ShowInventory(true);
		shop.Show(items);
	}

	public void ShowTrade()
	{
		ShowInventory(true);
		menuItems.SetActive(false);
		charInfo.Hide();
		trade.ShowTrade ();
	}

	public void ShowStorage()
	{
		ShowInventory(true);
		menuItems.SetActive(false);
		charInfo.Hide();
		storage.Show();
	}

	/// <summary>
	/// Only the first two boxes are recolored, with 0 for character info and 1 for combine.
	/// UpdateBoxColor(1) turns box 0 white and box 1 green. A value outside 0 and 1 leaves both
	/// white.
	/// </summary>
	void UpdateBoxColor(int selected)
	{
		for(int i = 0; i < 2; i++)
		{
			if(selected == i)
			{
				inventoryMenuBoxes[i].color = Color.green;
			}else
			{
				inventoryMenuBoxes[i].color = Color.white;
			}
		}
	}

	public void ShowCharacterInfo()
	{
		GameController.instance.sound.PlayClick();
		crafting.Hide();
		storage.Hide();
		combine.Hide();
		menuItems.SetActive(true);
		sellScreen.Hide();
		charInfo.Show();
		UpdateBoxColor(0);
	}

	/// <summary>
	/// UpdateBoxColor is not called here, so the box highlight stays as it was before crafting
	/// opened.
	/// </summary>
	public void ShowCrafting()
	{
		GameController.instance.sound.PlayClick();
		charInfo.Hide();
		storage.Hide();
		combine.Hide();
		menuItems.SetActive(false);
		sellScreen.Hide();
		crafting.Show();
	}

	public void ShowCombine()
	{
		GameController.instance.sound.PlayClick();
		crafting.Hide();
		charInfo.Hide();
		storage.Hide();
		menuItems.SetActive(true);
		sellScreen.Hide();
		combine.Show();
		UpdateBoxColor(1);
	}

	public void ShowOptions()
	{
		GameController.instance.sound.PlayClick();
		options.Open(0.05f);
	}

	public void ShowWorkBenchCrafting(CraftingRecipeList list)
	{
		// Goes through the singleton's hud reference rather than calling ShowInventory on this
		// instance directly.
		GameController.instance.hud.ShowInventory(true);
		GameController.instance.sound.PlayClick();
		menuItems.SetActive(false);
		charInfo.Hide();
		workbench.Show(list);
	} 

	public void StartGame()
	{
		gameHUD.SetActive(true);
		menu.gameObject.SetActive(false);
	}

	public void ShowGameover(bool show, int zone, int score = 0, bool survival = false)
	{
		if(show)
		{
			// Score, zone and survival only reach the game-over screen when show is true; hiding
			// ignores them.
			gameover.Show(score, zone, survival);
		}else
		{
			gameover.Hide();
		}
	}

	public void ShowComboBook(CombineTier tier)
	{
		combine.ShowRecipeList(tier);
	}

	public void ShowQuit()
	{
	
		GameController.instance.sound.PlayClick();
		// Acts as a toggle: an active prompt is closed and an inactive one opened, both with the
		// same 0.05 argument.
		if(quitPrompt.gameObject.activeInHierarchy)
		{
			quitPrompt.Close(0.05f);
		}else
		{
			quitPrompt.Open(0.05f);
		}

	}

	public void ReturnToMenu()
	{
		gameover.Hide();
		gameHUD.SetActive(false);
		menu.gameObject.SetActive(true);
		menu.MainMenu();
		
		// The game state is reset only after the menu is back on screen.
		GameController.instance.Reset();
	}

	public void Transition(System.Action callback)
	{
		transition.gameObject.SetActive(true);
		// Fades in over 0.35 seconds and runs the callback while the image is fully opaque, then
		// fades out over another 0.35 seconds and deactivates it, 0.7 seconds in all. If the
		// callback throws, the fade-out never starts and the image stays active.
		transition.DOFade(1f, 0.35f).OnComplete(()=>{
			callback();
			transition.DOFade(0, 0.35f).OnComplete(DisableTransition);
		});
	}

	void DisableTransition()
	{
		transition.gameObject.SetActive(false);
	}

	public void ToggleIAP()
	{
		uiIap.Show();
	}

	public void ShowGemIAPOnly()
	{
		uiIap.Show();
		uiIap.GemsOnly();
	}

	public void ShowFreeGiftSpin()
	{
		GameController.instance.sound.PlayClick();
		giftSpinner.ShowDefaultSpin();
	}

	public void ShowDisconnectButton(bool show)
	{
	}

	public void LeaveGame()
	{
		
		// Yes runs ToMenu. No passes a null callback, so it only dismisses the prompt.
		yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Leave Game?"), ToMenu, GameController.instance.lang.Translate("Yes"), null, GameController.instance.lang.Translate("No"));
	}

	void ToMenu()
	{
		// The current zone is saved separately only offline in a survival zone, before the general
		// save.
		if(PhotonNetwork.offlineMode && GameController.instance.map.InSurvivalZone)
		{
			GameController.instance.map.CurrentZone.Save();
		}
		MyAnalytics.LogClick ("Leave Game", "Click");

		// Saving comes before DisconnectAndSync, and ReturnToMenu's reset runs last, after both
		// have been called.
		GameController.instance.Save();

		GameController.instance.networkManager.DisconnectAndSync();
		
		ReturnToMenu();
	}
}
