/*
 * Holds the game's shared static values: version strings, ES2 save paths, UI message templates,
 * physics layer numbers and hashed Animator parameter ids. It also has small helpers that build
 * rich-text strings, each a number paired with a sprite tag for prices and stats. All the helpers
 * share one static StringBuilder and empty it before each use. Each returns sb.ToString(), a new
 * string, so a result stays valid after the next helper call reuses the builder.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;

public class Definitions  {

	public static string VERSION = "1.28";

    /// <summary>
    /// ObscuredString comes from the anti-cheat library and keeps the value encoded in memory.
    /// BuildVersion turns it back into a plain string on every read through the type's implicit
    /// conversion to string.
    /// </summary>
    public static ObscuredString _BuildVersion = "1.44";

    public static string BuildVersion
    {
        get
        {
            return _BuildVersion;
        }
    }

	/// <summary>
	/// Options follow the '?' in query style: encrypt, encryption type and password. Furnace
	/// appends "&amp;tag=..." to m_CharacterSavePath, so each of its values is stored under its own
	/// tag within this same character save.
	/// </summary>
	public static string m_CharacterSavePath = "c.es?encrypt=true&encryptiontype=obfuscate&password=CHARACTER_SAVE_PASSWORD_PLACEHOLDER";
	public static string m_localSavePath = "l.es?encrypt=true&encryptiontype=obfuscate&password=LOCAL_SAVE_PASSWORD_PLACEHOLDER";
	public static string m_potentialHackPath = "ph.es?encrypt=true&encryptiontype=obfuscate&password=HACK_SAVE_PASSWORD_PLACEHOLDER";

	public static int KHACKGEM = 7501;

	public static int m_CharacterSlotPet = 0;
	public static int m_CharacterSlotRace = 1;
	public static int m_CharacterSlotNickname = 2;

	public static string kInventoryFullText = "Inventory full.";
    public static string kMissingMaterialsText = "Insufficient crafting materials.";
	/// <summary>
	/// %s and %d are literal markers that callers swap in with string.Replace, as EggHatcher does
	/// with kNeedText. They are not string.Format placeholders.
	/// </summary>
	public static string kJoinedText = "%s has joined the game.";
    public static string kLeftText = "%s has left the game.";
    public static string kDeleteSlotText = "Delete the selected character?";
    public static string kYes = "Yes";
    public static string kNo = "No";
    public static string kNeedBetterEquipement = "Need a better tool.";
    public static string kCantSellText = "Can't sell this.";
    /// <summary>
    /// "%d%" is the %d marker followed by a literal percent sign. Replacing "%d" with "40" gives
    /// "Success: 40%".
    /// </summary>
    public static string kCombineSuccess = "Success: %d%";
    public static string kCombineUnknown = "Unknown";
    public static string kCombineFailed = "Combine failed.";
    public static string kNotHost = "You are not the host!";
    public static string kNotEnoughtCoins = "Not enough Pixels.";
    public static string kZoneCostNeed = "Unable to activate zone, check the requirements.";
    public static string kRemoveFriendText = "Remove friend?";
    public static string kAddedFriendText = "Player added to friends list";
    public static string kCheckConnectionText = "Server unavaliable, please try again later.";
    public static string kNotEnoughtGems = "Not enough Gems.";
    public static string kImminentBoss = "Imminent BOSS!!!";
    public static string kCharacterLocked = "Character is locked!";
    public static string kPetLocked = "Pet is locked!";
    public static string kWatchAdOpen = "Watch Ad Open";
    public static string kCantDropText = "Can't drop that.";
    public static string kSavedToCloud = "Saved to cloud.";
    public static string kLoadedFromCloud = "Loaded from cloud.";
    public static string kSavedToCloudFail = "Failed saving to cloud.";
    public static string kLoadedFromCloudFail = "Failed loading from cloud.";
    public static string kConfirmSaveText = "Save to cloud?\n (Previous save will be overwritten)";
    public static string kConfirmLoadText = "Load save from cloud?\n (Current save will be overwritten)";
    public static string kSave = "Save";
    public static string kLoad = "Load";
    public static string kCancel = "Cancel";
    public static string kCanNotLoad = "Can not load when game in progress";
    public static string kCanNotSave = "Can not save when game in progress";

    public static string kDayText = "Day %d";
    public static string kActivateText = "Activate";
    public static string kBeResurrectedText = "Be resurrected or returned to town in .. <color=red>%d</color> seconds ..";
    public static string kMissingItem = "Missing item - %s";
    public static string kOutOfAmmo = "Out of ammunition";
    public static string kOutOfAmmoCustom = "Out of %s";
    public static string kShareTextText ="Let's play Pixel Survival Game 2";
    public static string kDaysRewardText =" Days reward";
    public static string kNeedText ="You need %s";
    public static string kNotEnoughToken ="Not enough Suvival Coins.";
    public static string kUnlockedCharacter = "Unlocked Character - %s";
    public static int kGameFullError = 32765;
	public static string kGameFullText = "Game is full.";
    public static string kSurvivalDayOnly = "Need to wait for day time.";
    public static string kPortalAllPlayers = "All players must be in town to activate Portal.";
    public static string kDealIap = "dealiap";
    
    public static string kSelectToSplit = "Select item to split";
    public static string kPetInterval = "pet.interval";


    //Pools IDs
    public static int kDmgTextPoolId = 10001;

    //Shared Layers
    public static int kInteractableLayer = 8;
    public static int kWeaponLayer = 9;
    public static int kPlayerLayer = 10;
    public static int kObstacleLayer = 11;

    public static int kEnemyLayer = 21;

    public static int kNPCLayer = 24;
    public static int kBlockTrap = 28;
    public static int kTrapInteractable = 29;
    public static int kEnemyMissile = 30;

    /// <summary>
    /// Each name is hashed once, when the class is first used. Animator calls can then pass the int
    /// id instead of hashing the string on every call.
    /// </summary>
    public static readonly int anim_Move = Animator.StringToHash("Moving");
    public static readonly int anim_Attack = Animator.StringToHash("Attack");
    public static readonly int anim_Direction = Animator.StringToHash("Direction");
    public static readonly int anim_Charging = Animator.StringToHash("Charging");
    public static readonly int anim_Jump = Animator.StringToHash("Jump");
    public static readonly int anim_Open = Animator.StringToHash("Open");
    public static readonly int anim_Idle = Animator.StringToHash("Idle");

    public static string AAEnKey = "ENCRYPTION_KEY_PLACEHOLDER";

    /// <summary>
    /// Black with alpha 0, so this colour is fully transparent.
    /// </summary>
    public static Color m_FadedBlack = new Color(0f, 0f, 0f, 0f);

    private static StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Puts the number before the sprite tag, so 250 gives "250&lt;sprite=5&gt;". The tag index
    /// picks which icon the rich text shows.
    /// </summary>
    public static string TokenString(int price)
    {
        // Empties the shared builder. Without this, text left from the previous helper call would
        // come before the new result.
        sb.Remove(0, sb.Length);
        sb.Append(price);
        sb.Append("<sprite=5>");
        return sb.ToString();
    }
    public static string PriceString(int price)
    {
        sb.Remove(0, sb.Length);
        sb.Append(price);
        sb.Append("<sprite=4>");
        return sb.ToString();
    }

    /// <summary>
    /// For example, 12.5f gives " &lt;color=green&gt;(+12.5)&lt;/color&gt;". The leading space lets
    /// it be appended straight after other text. Appending a float uses the current culture, so
    /// some locales show a comma as the decimal separator.
    /// </summary>
    public static string AdditionalSuccess(float val)
    {
        sb.Remove(0, sb.Length);
        sb.Append(" <color=green>(+");
        sb.Append(val);
        sb.Append(")</color>");
        return sb.ToString();
    }


    public static string GemPrice(int price)
    {
        sb.Remove(0, sb.Length);
        sb.Append(price);
        sb.Append("<sprite=6>");
        return sb.ToString();
    }

    /// <summary>
    /// The stat helpers put the icon first and show "-" for zero or negative values. AtkStr(15)
    /// gives "&lt;sprite=0&gt;15" and AtkStr(0) gives "&lt;sprite=0&gt;-".
    /// </summary>
    public static string AtkStr(int val)
    {

        sb.Remove(0, sb.Length);
        sb.Append("<sprite=0>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();


    }

    public static string DefStr(int val)
    {

        sb.Remove(0, sb.Length);
        sb.Append("<sprite=7>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();


    }

    /// <summary>
    /// This one takes a float, so 1.5f gives "&lt;sprite=9&gt;1.5". Any value of 0 or below gives
    /// "&lt;sprite=9&gt;-".
    /// </summary>
    public static string SpdStr(float val)
    {
        sb.Remove(0, sb.Length);
        sb.Append("<sprite=9>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();
    }

    /// <summary>
    /// Returns false only when Application.bundleIdentifier equals the one fixed identifier written
    /// here, and true for any other identifier.
    /// </summary>
    public static bool FakeFuck()
    {
        return Application.bundleIdentifier == "com.talvoria.pixelsurvival2" ? false : true;
    }

    public static string MAtkStr(int val)
    {
        sb.Remove(0, sb.Length);
        sb.Append("<sprite=1>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();
    }


    public static string HpStr(int val)
    {

        sb.Remove(0, sb.Length);
        sb.Append("<sprite=3>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();
    }

    public static string MpStr(int val)
    {

        sb.Remove(0, sb.Length);
        sb.Append("<sprite=8>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();
    }

    public static string StaminaStr(int val)
    {
        sb.Remove(0, sb.Length);
        sb.Append("<sprite=2>");
        sb.Append(val > 0 ? val.ToString() : "-");

        return sb.ToString();
    }

    /// <summary>
    /// Unity's int Random.Range excludes max, so RandomNumber(1, 6) returns 1 to 5. When min equals
    /// max it returns min.
    /// </summary>
    public static int RandomNumber(int min, int max)
    {
        return Random.Range(min, max);
    }


}
