/*
 * Plays the game through typed UI commands and checks the screen dump, the saved characters and
 * the game state. The first test fills slot 0 with the default name, is refused a locked race in
 * the second slot, then saves a named character there with its starting kit. The second starts a
 * new game, checks the HUD and the running clock, then starts again under a comma-decimal culture
 * to check the version prompt.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J01 start single player and J03 create a character (shared/jobs.md).</summary>
public class StartTests : GameTest
{
    [Fact]
    public void CreateCharacterSavesItToItsSlotWithTheRaceKit()
    {
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Run("UI_CharacterCreate.Create");
        // With no name typed, slot 0's saved character gets a nickname beginning "Player_".
        Assert.StartsWith("Player_", ES2.Load<Character>(Definitions.m_CharacterSavePath + "&tag=char_0").nickname);

        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot#2.Select");
        // One step right in the race list reaches a race whose description is hidden; creating it
        // is refused and nothing is saved to char_1.
        Run("UI_ChracterCreateItem.Right");
        Assert.Contains("race/desc: ???", Screen());
        Run("UI_CharacterCreate.Create");
        Assert.Contains(Definitions.kCharacterLocked, Screen());
        Assert.False(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=char_1"));

        // The second slot maps to tag char_1 and playerSlot 1.
        Run("UI_ChracterCreateItem.Left");
        Run("InputField.set_text Bob");
        Run("UI_CharacterCreate.Create");
        Character hero = ES2.Load<Character>(Definitions.m_CharacterSavePath + "&tag=char_1");
        Assert.Equal("Bob", hero.nickname);
        Assert.Equal(1, game.playerSlot);
        Assert.Equal(30, game.hud.inventory.InventorySlotItemId(0));
        Assert.Equal(50, game.hud.inventory.InventorySlotItemId(3));
        Assert.Contains(Commands.ActiveComponents(typeof(Transform)), t => t.name == "readyScreen");
    }

    [Fact]
    public void SinglePlayerStartsInTownWithTheHudAndTheClock()
    {
        NewGame();
        Assert.True(game.Playing);
        Assert.NotNull(game.player);
        Assert.Equal(-1, game.map.myCurrentZone);
        string screen = Screen();
        Assert.Contains("gameHUD/hp/text: 10/10", screen);
        Assert.Contains("gameHUD/mp/text: 5/5", screen);
        Assert.Contains("gameHUD/stamina/text: 5/5", screen);
        Assert.DoesNotContain("menu/", screen);
        float angle = game.hud.clock.spinner.localEulerAngles.z;
        // After 25 seconds of game time the clock's spinner must have turned.
        Run("wait 25");
        Assert.NotEqual(angle, game.hud.clock.spinner.localEulerAngles.z);

        // A device whose locale writes decimals with a comma reads the build version right: 1.44 < 1.5.
        var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ","; comma.NumberFormat.NumberGroupSeparator = ".";
        var was = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = comma;
        // Culture is process-wide, so it is restored in finally even if Start throws.
        try { Start(); } finally { System.Globalization.CultureInfo.CurrentCulture = was; }
        ServerCheck.MANVER = 1.5f;
        // MANVER is static; resetting it keeps the raised version out of later tests.
        try { Continue(); } finally { ServerCheck.MANVER = 0; }
        Assert.Contains("yesNoPrompt/yesText: Update", Screen());
        Assert.Empty(EngineLoop.Errors);
    }
}
