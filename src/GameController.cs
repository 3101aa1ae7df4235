using System;
using UnityEngine;
using MovementEffects;

/// <summary>
/// The hub: holds the scene's controllers and the session state (the chosen hero and slot, the local
/// player, the account uid), starts and resets a game, saves, and keeps the account's anti-cheat flags.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;

    /// <summary>Set when the account was flagged as a confirmed cheater (the `confirmhack` tag).</summary>
    public static bool fingHacker;
    /// <summary>True when this start made a new account (no uid saved yet).</summary>
    public static bool newAcc;

    public HudController hud;
    public SoundController sound;
    public Map map;
    public LanguageController lang;
    public TimeController time;
    public TownController town;
    public ServerController server;
    public SocialController social;
    public FriendsController friends;
    public TakeScreenShot screenshot;
    public BackgroundController background;
    public AdPromoController adPromo;
    public PPPP pppp;
    public SurvivalWeather suvivalWeather;
    public NetworkManager networkManager;
    public ItemAssetList itemList;
    public UnitsAssetList unitsList;
    public ItemAsset survivalCurrency;
    public ItemAsset coinCurrency;
    public Goods goods;
    public DropManager dropManager;
    public TutorialController tutorial;

    /// <summary>Build for the Amazon store (store links and receipt validation).</summary>
    public bool AMAZON;

    [NonSerialized] public PlayerController player;
    [NonSerialized] public Character hero;
    [NonSerialized] public int playerSlot;
    [NonSerialized] public string uid;
    public TradeNode myTradeNode;

    bool playing;

    static readonly string uidPath = Definitions.m_CharacterSavePath + "&tag=_userid";
    static readonly string firstStartPath = Definitions.m_CharacterSavePath + "&tag=_firststart";
    static readonly string hackerPath = Definitions.m_CharacterSavePath + "&tag=hacker";
    static readonly string confirmHackPath = Definitions.m_CharacterSavePath + "&tag=confirmhack";
    static readonly string purchaseHackPath = Definitions.m_potentialHackPath + "&tag=PurchaseHack";

    string ZoneSavePath
    {
        get { return Definitions.m_localSavePath + "&tag=survivalZoneSave_" + playerSlot; }
    }

    void Awake()
    {
        instance = this;

        newAcc = !ES2.Exists(uidPath);
        if (newAcc)
        {
            ES2.Save(Guid.NewGuid().ToString("N"), uidPath);
        }
        uid = ES2.Load<string>(uidPath);

        fingHacker = ES2.Exists(confirmHackPath);
        // Stamps the first start, from which the account's age counts.
        HowOldAreYou();
    }

    /// <summary>
    /// The account's age in days since its first start.
    /// </summary>
    public double HowOldAreYou()
    {
        if (!ES2.Exists(firstStartPath))
        {
            ES2.Save(Helpers.GetTimeStamp(), firstStartPath);
        }
        return (Helpers.GetTimeStamp() - ES2.Load<double>(firstStartPath)) / 86400.0;
    }

    /// <summary>
    /// True from StartGame until Reset.
    /// </summary>
    public bool Playing
    {
        get { return playing; }
    }

    /// <summary>
    /// Starts the game the menu set up (hero, slot, and the room NetworkManager joined, whose local player
    /// it has already given the hero): the HUD replaces the menu, the clock starts at day 1 and the
    /// player enters the town. A device's first game opens with the tutorial's introduction.
    /// </summary>
    public void StartGame()
    {
        playing = true;
        hud.StartGame();
        goods.RefreshFromSave();
        time.Reset();
        tutorial.Introduction();
        // A late joiner whose player has not spawned yet gets it at the town entry (NetworkManager).
        if (player != null)
        {
            player.TeleportToTown();
        }
    }

    /// <summary>
    /// Back to the menu state: not playing, no local player, world and town reset.
    /// </summary>
    public void Reset()
    {
        playing = false;
        Timing.KillCoroutines("regenStamina");
        player = null;
        hud.status.Reset();
        map.Reset();
        town.Reset();
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens the game's store page.
    /// </summary>
    public void UpdateNow()
    {
        if (AMAZON)
        {
            Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
        }
    }

    #region Save
    /// <summary>
    /// Saves what is held and syncs the character save to the cloud.
    /// </summary>
    public void Save()
    {
        SaveNoSync();
        social.SaveToCloud();
    }

    /// <summary>
    /// Saves the inventory and equipment (while a game is on: outside one no character's items are
    /// held). The goods and the storage save themselves on every change; the storage loads only when
    /// its screen first opens, so saving it here could write it empty over the save.
    /// </summary>
    public void SaveNoSync()
    {
        if (playing)
        {
            hud.inventory.Save();
        }
    }

    /// <summary>
    /// Remembers that the slot's survival zone was saved (the ready screen then offers to continue).
    /// </summary>
    public void SaveZone(int zoneId)
    {
        ES2.Save(zoneId, ZoneSavePath);
    }

    public void DeleteZoneSave()
    {
        ES2.Delete(ZoneSavePath);
    }

    /// <summary>
    /// The id of the slot's saved survival zone, or -1 when there is none.
    /// </summary>
    public int CheckSavedZone()
    {
        return ES2.Exists(ZoneSavePath) ? ES2.Load<int>(ZoneSavePath) : -1;
    }
    #endregion

    #region Anti-cheat flags
    /// <summary>
    /// The character save is flagged as hacked (impossible survival score).
    /// </summary>
    public bool Hacker()
    {
        return ES2.Exists(hackerPath) && ES2.Load<bool>(hackerPath);
    }

    public void Hack()
    {
        ES2.Save(true, hackerPath);
    }

    /// <summary>
    /// The goods were flagged by a cheat check (Goods.ManWTF).
    /// </summary>
    public bool FukNut
    {
        get { return goods.Cheater; }
    }

    /// <summary>
    /// Notes, in the potential-hack file, that a purchase failed validation.
    /// </summary>
    public void PotentialPurchaseHack()
    {
        ES2.Save(true, purchaseHackPath);
    }

    /// <summary>
    /// Lifts every cheat flag of the account.
    /// </summary>
    public void FreeWilly()
    {
        goods.Pardon();
        ES2.Delete(hackerPath);
        ES2.Delete(confirmHackPath);
        fingHacker = false;
    }
    #endregion
}
