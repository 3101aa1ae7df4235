/*
 * Schedules two time-gated ad offers: a menu gem button that appears once menuAdViewDelay minutes
 * have passed since the last rewarded view, and, in offline mode, an ad chest spawned in town
 * adChestDelay minutes after the last chest was opened. Both timestamps are stored in ES2 as Unix
 * timestamps and seeded in Awake so the first offers come early. Both checks do nothing until
 * ServerCheck reports it has updated, and while the device clock runs more than a day ahead of the
 * server timestamp.
 */
using System;
using UnityEngine;

public class AdPromoController : MonoBehaviour
{
    public ItemAsset adChest;
    public GameObject currentChest;

    private string adChestSave;
    private string menuAdViewSave;

    /// <summary>
    /// Minutes between chests; starts at 60 and is rerolled each time a chest is opened.
    /// </summary>
    private int adChestDelay = 60;
    /// <summary>
    /// Minutes between menu gem offers; 240 is four hours.
    /// </summary>
    private int menuAdViewDelay = 240;

    private DateTime lastOpened;
    private DateTime lastViewed;

    /// <summary>
    /// Gems granted per rewarded menu ad.
    /// </summary>
    private int menuAdReward = 2;

    private bool logged;

    /// <summary>
    /// Set when the gem ad is requested; it blocks CheckForMenuAd until ResetViewed, when run as a
    /// coroutine, clears it 60 seconds later.
    /// </summary>
    private bool viewed;

    private void Awake()
    {
        adChestSave = Definitions.m_CharacterSavePath + "&tag=adChest";
        menuAdViewSave = Definitions.m_CharacterSavePath + "&tag=menuAd";
        if (ES2.Exists(adChestSave))
        {
            lastOpened = Helpers.ConvertFromUnixTimestamp(ES2.Load<double>(adChestSave));
        }
        else
        {
            // On a first run the chest time is backdated by 50 minutes, so with the 60-minute
            // delay the first chest appears about 10 minutes later.
            lastOpened = DateTime.UtcNow.AddMinutes(-50);
            ES2.Save(Helpers.ConvertToUnixTimestamp(lastOpened), adChestSave);
        }

        if (ES2.Exists(menuAdViewSave))
        {
            lastViewed = Helpers.ConvertFromUnixTimestamp(ES2.Load<double>(menuAdViewSave));
        }
        else
        {
            // Backdated 300 minutes, past the 240-minute delay, so the gem button is offered
            // straight away.
            lastViewed = DateTime.UtcNow.AddMinutes(-300);
            ES2.Save(Helpers.ConvertToUnixTimestamp(lastViewed), menuAdViewSave);
        }
    }

    private bool TimeHacker()
    {
        // Reports tampering when the device clock minus one day is still past the server timestamp,
        // for example when the clock runs two days ahead. Once set, it stays true for this
        // session.
        if (logged || DateTime.UtcNow.AddDays(-1) > Helpers.ConvertFromUnixTimestamp(ServerCheck.TS))
        {
            if (!logged)
            {
                logged = true;
                MyAnalytics.LogWTF("TH", "TIME HACKER");
                // Also records the detection in ES2 storage under the ph.es key.
                ES2.Save(true, "ph.es");
            }

            return true;
        }

        return false;
    }

    public void WatchAdForGems()
    {
        // The button hides at once, and viewed keeps it hidden even if the ad never pays out.
        viewed = true;
        GameController.instance.hud.adForGemButton.SetActive(false);
        AdManager.instance.ShowAdWithCallback(RewardGems);
    }

    private System.Collections.IEnumerator ResetViewed()
    {
        yield return new WaitForSeconds(60);
        viewed = false;
    }

    private void RewardGems()
    {
        MyAnalytics.LogSuccess("MenuAd");
        GameController.instance.goods.AddGem(menuAdReward);
        // Only a rewarded view restarts the 240-minute timer.
        lastViewed = DateTime.UtcNow;
        ES2.Save(Helpers.ConvertToUnixTimestamp(lastViewed), menuAdViewSave);

        GameController.instance.hud.adForGemButton.SetActive(false);
    }

    public void CheckForMenuAd()
    {
        if (!ServerCheck.UPDATED || TimeHacker() || viewed)
            return;

        // Example: a last view at 10:00 with a 240-minute delay shows the button from just after
        // 14:00.
        if (lastViewed.AddMinutes(menuAdViewDelay) < DateTime.UtcNow)
        {
            GameController.instance.hud.adForGemButton.SetActive(true);
        }
        else
        {
            GameController.instance.hud.adForGemButton.SetActive(false);
        }
    }

    public void CheckForAdPromo()
    {
        //this is only for offline, online server will serve this
        if (!PhotonNetwork.offlineMode)
            return;
        if (!ServerCheck.UPDATED || TimeHacker())
            return;

        // A chest spawns only when none is active; a chest that went back to the pool inactive
        // counts as gone.
        if (lastOpened.AddMinutes(adChestDelay) < DateTime.UtcNow)
        {
            if (currentChest == null || !currentChest.gameObject.activeInHierarchy)
            {
                // The pool is keyed by the item id, and Init places the chest at the town's other
                // entry.
                currentChest = FastPoolManager.GetPool(adChest.id, adChest.prefab).FastInstantiate();
                currentChest.GetComponent<AdChest>().Init(GameController.instance.town.otherEntry.position);
            }
        }
    }

    /// <summary>
    /// Restarts the chest timer; the integer Random.Range excludes its upper bound, so the next
    /// delay is 15 to 59 minutes.
    /// </summary>
    public void AdChestOpened()
    {
        lastOpened = DateTime.UtcNow;
        ES2.Save(Helpers.ConvertToUnixTimestamp(lastOpened), adChestSave);

        //time out 15-60 minutes
        adChestDelay = UnityEngine.Random.Range(15, 60);
    }
}
