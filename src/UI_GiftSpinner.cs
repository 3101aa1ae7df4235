/*
 * Runs a daily prize wheel. Awake loads or seeds the saved last-spin time, and CheckForFreeSpin
 * checks it and the device clock against the server timestamp to show or hide the HUD free-spin
 * button. ShowDefaultSpin or ShowSpinWithItems fills the twelve slot images and opens the panel.
 * Spin checks inventory space and the session flags, then OKSpin saves the spin day and starts the
 * DoSpin coroutine, which turns the wheel 30 degrees per step with growing pauses and grants the
 * gift it lands on. Each spin can be followed by an ad-watched spin, until canSpinAgain is
 * cleared.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UI_GiftSpinner : MonoBehaviour
{
    public Transform spinner;
    public Image alpha;
    public GameObject mainContainer;

    /// <summary>
    /// The active default gift set: SwitchGifts points it at one of gifts1 to gifts4 at Start, and
    /// ShowDefaultSpin and DoSpin read from it.
    /// </summary>
    public ItemAsset[] gifts;
    public ItemAsset[] gifts1;
    public ItemAsset[] gifts2;
    public ItemAsset[] gifts3;
    public ItemAsset[] gifts4;

    public ItemAsset[] customGifts;
    public Transform[] giftContainers;
    public Image[] giftImages;
	public GameObject spinButton;
    public GameObject watchAdSpinButton;
    /// <summary>
    /// Twelve slots at 30 degrees each make one full turn, so each spin step moves the wheel
    /// exactly one slot; giftImages and every gift array need at least twelve entries.
    /// </summary>
    readonly int GIFTS = 12;
    readonly int degree = 30;
    bool defaultGifts = true;

	/// <summary>
	/// Pause tiers for DoSpin, from 0.025 s to 0.2 s per step; they are kept in fields and reused
	/// on every yield instead of being created per step.
	/// </summary>
	WaitForSeconds fastSpin = new WaitForSeconds(0.025f);
	WaitForSeconds fastSpin2 = new WaitForSeconds(0.035f);
	WaitForSeconds fastSpin3 = new WaitForSeconds(0.045f);
	WaitForSeconds fastSpin4 = new WaitForSeconds(0.055f);
	WaitForSeconds fastSpin5 = new WaitForSeconds(0.065f);
	WaitForSeconds fastSpin6 = new WaitForSeconds(0.075f);
	WaitForSeconds fastSpin7 = new WaitForSeconds(0.1f);
	WaitForSeconds fastSpin8 = new WaitForSeconds(0.2f);

    Vector3 endZ = Vector3.zero;

    private int giftSet;

    Vector3 rotate;
	int currentSpin;
    int spins;
	int item;

    string freeSpinSave;
    /// <summary>
    /// Set once the clock mismatch is found; from then on Spin routes every spin of this session
    /// through an ad.
    /// </summary>
    bool logged;
    DateTime lastSpin;
    /// <summary>
    /// Lets ShowWatchAdSpin offer the ad spin; WatchAdForSpin clears it and CheckForFreeSpin sets
    /// it again when a new free spin is due.
    /// </summary>
    bool canSpinAgain = true;
    /// <summary>
    /// Spins started this session through OKSpin; Spin requires an ad from the fourth one on.
    /// </summary>
    int spinCount;

    private void Awake()
    {
        freeSpinSave = Definitions.m_CharacterSavePath + "&tag=freeSpin";
        
        watchAdSpinButton.SetActive(false);

        if (ES2.Exists(freeSpinSave))
        {
            lastSpin = Helpers.ConvertFromUnixTimestamp(ES2.Load<double>(freeSpinSave));
        }
        else
        {
            // With no save yet, the last spin is set to yesterday's midnight so the one-day check
            // in CheckForFreeSpin passes and a free spin is offered at once.
            lastSpin = DateTime.Today.AddDays(-1);
            ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);
        }

        mainContainer.SetActive(false);
    }

    void Start() {
        SwitchGifts();
    }

    public void CheckForFreeSpin()
    {
        // Without a server timestamp the button stays hidden; there is no fallback to the local
        // clock.
        if (!ServerCheck.UPDATED) {
            GameController.instance.hud.freeSpinButton.SetActive(false);
            return;
        }

        DateTime serverTime = Helpers.ConvertFromUnixTimestamp(ServerCheck.TS);

        // Hides the spin when device time is more than one day ahead of server time or more than
        // four days behind it, logging and saving the flag only once per session.
        if (DateTime.UtcNow.AddDays(-1) > serverTime || serverTime.AddDays(-4) > DateTime.UtcNow) {
            GameController.instance.hud.freeSpinButton.SetActive(false);
            if (!logged) {
                logged = true;
                MyAnalytics.LogWTF("TH", "TIME HACKER");
                ES2.Save(true, "ph.es");
            }
            return;
        }
        

        // OKSpin stores DateTime.Today, so the spin reopens a day after that midnight, not 24
        // hours after spinning: a spin at 18:00 on one day becomes available again at the
        // following midnight.
        if (lastSpin.ToUniversalTime().AddDays(1) < DateTime.UtcNow) {
            canSpinAgain = true;
            GameController.instance.hud.freeSpinButton.SetActive(true);
        } else {
            GameController.instance.hud.freeSpinButton.SetActive(false);
        }
    }

    /// <summary>
    /// items needs at least twelve entries; clearing defaultGifts makes DoSpin award from
    /// customGifts instead of gifts.
    /// </summary>
    public void ShowSpinWithItems(ItemAsset[] items) {
        customGifts = items;
        defaultGifts = false;

        for (int i = 0; i < GIFTS; ++i ) {
            giftImages[i].sprite = items[i].sprite;
        }

        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    private void SwitchGifts()
    {
        // The integer Range excludes its upper bound, so giftSet is 0 to 3 and every value has a
        // case below.
        giftSet = UnityEngine.Random.Range(0, 4);
        switch(giftSet)
        {
            case 0: gifts = gifts1; break;
            case 1: gifts = gifts2; break;
            case 2: gifts = gifts3; break;
            case 3: gifts = gifts4; break;
        }
    }

    public void ShowDefaultSpin() {
        defaultGifts = true;

        for (int i = 0; i < GIFTS; ++i)
        {
            giftImages[i].sprite = gifts[i].sprite;
        }

        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    public void Hide() {
        GameController.instance.sound.PlayClick();
        mainContainer.SetActive(false);

        // Zone -1 gets town music; any other zone gets day or night music from the time
        // controller.
        if (GameController.instance.map.myCurrentZone == -1) {
            GameController.instance.sound.PlayTownMusic();
        } else {
            if (GameController.instance.time.dayTime) {
                GameController.instance.sound.PlayDayMusic();
            } else {
                GameController.instance.sound.PlayNightMusic();
            }
        }
    }

    public void Spin()
    {
        // The prize goes straight into the inventory, so at least one free slot is required before
        // anything else.
        if (!GameController.instance.hud.inventory.EmptySlotsOver(1)) {
            GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
            return;
        }

        // When logged is set the spin is still granted, but only after an ad, with OKSpin as the
        // ad callback.
        if (logged) {
            MyAnalytics.LogWTF(GameController.instance.uid, "TimerHackerSpin");
            AdManager.instance.ShowAdWithCallback(OKSpin);
            return;
        }

        if (spinCount > 2) {
            MyAnalytics.LogWTF(GameController.instance.uid, "TimerHackerSpin_DOESNTWORK");
            AdManager.instance.ShowAdWithCallback(OKSpin);
            return;
        }

        MyAnalytics.LogClick("FreeSpin", "Click");
        OKSpin();
    }

    void OKSpin() {
        ++spinCount;

        GameController.instance.hud.freeSpinButton.SetActive(false);
        // Saving the day rather than the exact time is what makes CheckForFreeSpin count the next
        // day from midnight.
        lastSpin = DateTime.Today;
        ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);

        // The spin button stays hidden until ShowSpinAgain brings it back after an ad.
        spinButton.SetActive(false);
        StartCoroutine(DoSpin());
    }

    public void WatchAdForSpin()
    {
        MyAnalytics.LogClick("SpinAgain_" + giftSet, "Click");

        canSpinAgain = false;
        watchAdSpinButton.SetActive(false);
        AdManager.instance.ShowAdWithCallback(ShowSpinAgain);
    }

    void ShowSpinAgain() {
        GameController.instance.hud.freeSpinButton.SetActive(true);
        spinButton.SetActive(true);
    }

    IEnumerator DoSpin()
	{
		currentSpin = 0;
		rotate = Vector3.zero;

        // Range is 100 to 149 steps. Example: 125 steps gives item 125 % 12 = 5, and the wheel
        // turns 125 × 30 = 3750 degrees, which is ten full turns plus 150, slot 5 × 30.
        spins = UnityEngine.Random.Range(100, 150);
		item = spins % GIFTS;

        // For that example endZ.z is -150, the negative of the wheel's final net angle, so the
        // containers end with the opposite turn.
        endZ.z = item * -degree;
        // Tier bounds for 125 steps: 125 / 6 = 20, so slow1 50, slow2 60, slow3 80, slow4 100,
        // slow5 110, prelast 118, last 123.
        int fifth = spins / 6;
        int slow1 = (int)(fifth * 2.5f);
        int slow2 = (fifth * 3);
		int slow3 = (fifth * 4);
        int slow4 = (fifth * 5);
        int slow5 = (int)(fifth * 5.5f);
		int prelast = spins - 7;
		int last = spins - 2;

		// currentSpin is raised before the tier test, so steps 1 to 49 wait 0.025 s, 50 to 59 wait
		// 0.035 s, and so on, while 123 to 125 wait 0.2 s each.
		while (currentSpin < spins) {
			++currentSpin;
			rotate.z += degree;

			if (currentSpin < slow1) {
				yield return fastSpin;
			} else if (currentSpin < slow2) {
				yield return fastSpin2;
			} else if (currentSpin < slow3) {
				yield return fastSpin3;
			} else if (currentSpin < slow4) {
				yield return fastSpin4;
			} else if (currentSpin < slow5) {
				yield return fastSpin5;
			} else if (currentSpin < prelast) {
				yield return fastSpin6;
			} else if (currentSpin < last) {
				yield return fastSpin7;
			} else {
				yield return fastSpin8;
			}

			GameController.instance.sound.PlaySfx(Sfx.spinner);
			spinner.DOLocalRotate(rotate, 0.05f);
		}

		GameController.instance.sound.PlaySfx(Sfx.spinDone);

		// Every container gets the same counter-turn once the wheel stops.
		for (int i = 0; i < giftContainers.Length; ++i) {
			giftContainers[i].DOLocalRotate(endZ, 0.05f);
		}

		yield return fastSpin7;
		giftContainers [item].DOShakeScale (2.0f, 0.5f, 10);

		// defaultGifts follows the last Show call, so the prize comes from the same set whose
		// images were shown.
		if (defaultGifts) {
            GameController.instance.sound.PlaySfx(gifts[item].lootSound);
            GameController.instance.hud.inventory.AddToInventory(gifts[item], gifts[item].Quantity);
        }
        else {
			GameController.instance.sound.PlaySfx(customGifts[item].lootSound);
			GameController.instance.hud.inventory.AddToInventory(customGifts[item], customGifts[item].Quantity);
		}

        ShowWatchAdSpin();
    }

    void ShowWatchAdSpin() {
        if (!canSpinAgain)
            return;

        // Even with canSpinAgain set, the ad-spin button appears only if an ad is already loaded.
        if (AdManager.instance.AdIsReady())
            watchAdSpinButton.SetActive(true);
	}
}
