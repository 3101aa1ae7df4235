using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the scene through host/Scene.cs on a fresh data folder and drives it through the host's
/// typed commands, as a player at the keyboard would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    protected GameController game;

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
        Start();
    }

    /// <summary>Starts the game (again) on the same data folder, as a new run of the host would.</summary>
    protected void Start()
    {
        EngineLoop.Reset();
        // The same draws each run, so a test's fights and loot don't change from run to run.
        UnityEngine.Random.InitState(1);
        rds.RDSRandom.Seed(1);
        Application.persistentDataPath = dir;
        game = Scene.Build();
    }

    protected string Run(string command)
    {
        string output = Commands.Run(command);
        Assert.DoesNotContain("error:", output);
        Assert.False(output.StartsWith("no "), output);
        return output;
    }

    protected string Screen()
    {
        return Commands.Screen();
    }

    /// <summary>From the main menu: an empty slot, a character with this nickname, single player, in town.</summary>
    protected void NewGame(string nickname = "Hero")
    {
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Run("InputField.set_text " + nickname);
        Run("UI_CharacterCreate.Create");
        Run("UI_Menu.SinglePlayer");
        Run("wait 1");
    }

    /// <summary>After a restart: the first slot's saved character, single player, in town.</summary>
    protected void Continue()
    {
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Run("UI_Menu.SinglePlayer");
        Run("wait 1");
    }

    protected InventoryManager Inv { get { return game.hud.inventory; } }

    protected static ItemAsset Item(string name)
    {
        return AssetLoader.Load<ItemAsset>(name);
    }

    protected void Give(string item, int quantity = 1)
    {
        Assert.True(Inv.AddToInventory(Item(item), quantity));
    }

    /// <summary>A pointer drag: pressed on one slot, moved off it onto a target, released.</summary>
    protected void Drag(string from, string onto)
    {
        Run(from + ".Down");
        Run(from + ".Exit");
        Run(onto + ".Enter");
        Run(from + ".Up");
    }

    /// <summary>The attack button, pressed and let go.</summary>
    protected void Swing()
    {
        Run("ActionButton.Down");
        Run("ActionButton.Up");
    }

    /// <summary>The n-th active inventory slot (hotbar first), pointed at and pressed: it holds or picks the item.</summary>
    protected void Pick(int slot)
    {
        Run("UI_InventorySlot#" + slot + ".Enter");
        Run("UI_InventorySlot#" + slot + ".Down");
        Run("UI_InventorySlot#" + slot + ".Up");
    }

    /// <summary>A field of the scene's object, as the inspector holds it (private ones too).</summary>
    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    /// <summary>The player stands just left of the thing, facing it, and swings.</summary>
    protected void SwingAt(Component thing)
    {
        game.player.transform.position = thing.transform.position - new Vector3(0.5f, 0, 0);
        Run("wait 0.1");
        Run("PlayerController.Attack");
        Run("wait 0.5");
    }

    /// <summary>From town into the survival zone, its portal opened at the gatekeeper.</summary>
    protected void EnterSurvival()
    {
        Run("GateKeeper.Talk");
        Run("UI_TeleportButton#2.Activate");
        Teleporter portal = game.town.Teleporter(1);
        game.player.Teleport(portal.transform.position);
        Run("wait 1");
        portal.TakeHit(1);
        Run("wait 2");
        Assert.True(game.map.InSurvivalZone);
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(dir, true);
    }
}
