/*
 * Sends Unity Analytics custom events from static methods, each a thin wrapper that builds a small
 * dictionary of parameters. The static logging flag turns every method into a no-op when it is
 * false. LogClick, LogTokenBuy, LogCoinBuy, LogGemExchange, LogFail, LogSuccess and LogTransaction
 * prefix the event name with "HACK_" while GameController.fingHacker is set, so those events are
 * recorded under separate names. The remaining methods report under a single name regardless of
 * that flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MyAnalytics : MonoBehaviour
{
    /// <summary>
    /// Every method checks this first, so setting it to false stops all sending.
    /// </summary>
    public static bool logging = true;
    public static void LogClick (string click, string type = "Click")
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            // Both the event name and the parameter key come from type. LogClick("Shop") sends
            // event "Click" with {"Click": "Shop"}, or "HACK_Click" with the same parameters when
            // the flag is set.
            Analytics.CustomEvent ("HACK_" + type, new Dictionary<string, object>{ { type, click } });
        }
        else
        {
            Analytics.CustomEvent (type, new Dictionary<string, object>{ { type, click } });
        }
    }

    /// <summary>
    /// Purchases are split by currency: token buys go through here and coin buys through
    /// LogCoinBuy, each with its own HACK_ variant.
    /// </summary>
    public static void LogTokenBuy (string item)
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            Analytics.CustomEvent ("HACK_TokenBuy", new Dictionary<string, object>{ { "Item", item } });
        }
        else
        {
            Analytics.CustomEvent ("TokenBuy", new Dictionary<string, object>{ { "Item", item } });
        }
    }

    public static void LogCoinBuy (string item)
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            Analytics.CustomEvent ("HACK_CoinBuy", new Dictionary<string, object>{ { "Item", item } });
        }
        else
        {
            Analytics.CustomEvent ("CoinBuy", new Dictionary<string, object>{ { "Item", item } });
        }
    }

    public static void LogGemExchange (string item, int gemsLeft)
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            // The remaining gem count and the item are sent together in one event.
            Analytics.CustomEvent ("HACK_GemUse", new Dictionary<string, object>{ { "GemsLeft", gemsLeft }, { "Item", item } });
        }
        else
        {
            Analytics.CustomEvent ("GemUse", new Dictionary<string, object>{ { "GemsLeft", gemsLeft }, { "Item", item } });
        }
    }

    public static void LogWTF (string uid, string type)
    {
        if (!logging)
        {
            return;
        }
        // Sends only the type parameter, under a fixed event name.
        Analytics.CustomEvent ("WTF_New2", new Dictionary<string, object>{ { "Type", type } });
    }

    public static void LogEquip (string equipment)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("Equip", new Dictionary<string, object>{ { "Equip", equipment } });
    }

    public static void LogUpgrade (string type, string id)
    {
        if (!logging)
        {
            return;
        }
        // Id joins type and id, so type "Weapon" with id "3" gives "Weapon_3", while Type carries
        // the type alone for grouping.
        Analytics.CustomEvent ("Upgrade", new Dictionary<string, object>{ { "Type", type }, { "Id", type + "_" + id } });
    }

    public static void LogSurvivalCraft (string id)
    {
        if (!logging)
        {
            return;
        }
        // Survival crafting is recorded under its own event name, separate from Craft.
        Analytics.CustomEvent ("SurvivalCraft", new Dictionary<string, object>{ { "SurvivalCraft", id } });
    }

    public static void LogCraft (string id)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("Craft", new Dictionary<string, object>{ { "Craft", id } });
    }

    public static void LogCombine (string id)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("Combine", new Dictionary<string, object>{ { "Combine", id } });
    }

    public static void LogScreen (string screen)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("Screen", new Dictionary<string, object>{ { "Screen", screen } });
    }

    public static void LogFail (string fail, string failType = "Fail")
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            // Follows the same scheme as LogClick, with failType as both name and key. The default
            // produces "Fail" or "HACK_Fail".
            Analytics.CustomEvent ("HACK_" + failType, new Dictionary<string, object>{ { failType, fail } });
        }
        else
        {
            Analytics.CustomEvent (failType, new Dictionary<string, object>{ { failType, fail } });
        }
    }

    public static void LogDead (string level, string killedBy)
    {
        if (!logging)
        {
            return;
        }
        // The level is prefixed, so "5" is sent as "lv_5".
        Analytics.CustomEvent ("Dead", new Dictionary<string, object>{ { "level", "lv_" + level }, { "killedBy", killedBy } });
    }

    public static void LogAchievementClaim (string value)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("AchievementClaim", new Dictionary<string, object>{ { "AchievementClaim", value } });
    }

    /// <summary>
    /// LanguageController.Start sends "StartLang_" plus the language code through here, for example
    /// "StartLang_es".
    /// </summary>
    public static void LogSuccess (string success)
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            Analytics.CustomEvent ("HACK_Success", new Dictionary<string, object>{ { "Success", success } });
        }
        else
        {
            Analytics.CustomEvent ("Success", new Dictionary<string, object>{ { "Success", success } });
        }
    }

    public static void LogFBPID (string other)
    {
        if (!logging)
        {
            return;
        }
        Analytics.CustomEvent ("FBPostID", new Dictionary<string, object>{ { "PostID", other } });
    }

    public static void LogTransaction (string currency, string price, string title, string platform)
    {
        if (!logging)
        {
            return;
        }
        if (GameController.fingHacker)
        {
            // All four values are sent as strings, so the price is not a numeric value in the
            // event.
            Analytics.CustomEvent ("HACK_Purchase", new Dictionary<string, object>{ { "Currency", currency }, { "Price", price }, { "Title", title }, { "Platform", platform } });
        }
        else
        {
            Analytics.CustomEvent ("Purchase", new Dictionary<string, object>{ { "Currency", currency }, { "Price", price }, { "Title", title }, { "Platform", platform } });
        }
    }
}
