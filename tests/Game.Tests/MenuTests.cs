/*
 * These tests drive the menus through GameTest's Run command strings, then check the Screen() text
 * dump, save keys, PlayerPrefs and live game state. They cover the online lobby behind the
 * ServerCheck.UPDATED flag, unlocking a race with gems or with a card, continuing and deleting a
 * saved slot, the character info panel, leaving and quitting, and the introduction.
 * ElfCreatedAfterRestart and LeaveFromSurvival are flows shared between tests.
 * ElfCreatedAfterRestart calls Start(), so an unlock it confirms must have come through a restart.
 */
using UnityEngine;
using Xunit;

/// <summary>J02 online lobby, J04 race unlock, J05 slots, J06 character info, J07 leave and quit, J08 tutorial (shared/jobs.md).</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The save key of the first character slot, the one UI_CharacterSlot picks with no # index.
    /// Deletion is checked against it.
    /// </summary>
    static readonly string slot0 = Definitions.m_CharacterSavePath + "&tag=char_0";

    [Fact]
    public void OnlineWaitsForConnectionBehindTheLicenceCheck()
    {
        // ServerCheck.UPDATED is static, so the finally block clears it even when an assertion
        // fails and leaves no flag set for later tests.
        try
        {
            ServerCheck.UPDATED = true;
            Run("UI_Menu.Multiplayer");
            // Multiplayer only shows the waiting message here and does not connect.
            Assert.Contains("message(Clone)/text: Waiting for connection.", Screen());
            Run("UI_Menu.ShowCustomMultiplayer");
            // Choosing a region stores it in PlayerPrefs under PUNCloudBestRegion, yet
            // PhotonNetwork stays disconnected and the main menu is still active.
            Run("UI_Menu.CustomMultiplayer eu");
            Assert.Equal("eu", PlayerPrefs.GetString("PUNCloudBestRegion"));
            Assert.False(PhotonNetwork.connected);
            Assert.Contains(Commands.ActiveComponents(typeof(Transform)), t => t.name == "mainMenu");

            // Past the check (tests only): the lobby's panel and a private room of one, whose master may make it public.
            Run("UI_Menu.CharacterSelect");
            Run("UI_CharacterSlot.Select");
            Run("UI_CharacterCreate.Create");
            // The lobby panel is switched on through its private field, and Multiplayer() is
            // called on the network manager directly instead of through the menu.
            Field<GameObject>(game.hud.menu, "multiplayerMenu").SetActive(true);
            game.networkManager.Multiplayer();
            // Each 0.1 s wait lets the connection and room steps run over later frames before the
            // next command reads their result.
            Run("wait 0.1");
            Run("UI_Menu.CreatePrivate");
            Run("wait 0.1");
            Assert.Contains("privateToggle/text: Private", Screen());
            // A single toggle flips the room's visible flag and changes the label from Private to
            // Public.
            Run("UI_PrivateToggle.Toggle");
            Assert.True(PhotonNetwork.room.visible);
            Assert.Contains("privateToggle/text: Public", Screen());
            // The room's rows go with their panel.
            Assert.Contains("multiplayerMenu/multiplayerRoomList/playerListPrefab(Clone)", Screen());
            // Returning to the main menu must remove the player rows together with the panel.
            Run("UI_Menu.MainMenu");
            Assert.DoesNotContain("playerListPrefab(Clone)", Screen());
            // Each test ends by asserting that the engine logged no errors along the way.
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            ServerCheck.UPDATED = false;
        }
    }

    [Fact]
    public void GemsPickedUpUnlockALockedRaceForGood()
    {
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        // One step right shows the next race, which is locked, so buying it with no gems only
        // shows the not-enough-gems text.
        Run("UI_ChracterCreateItem.Right");
        Run("UI_CharacterCreate.BuyCharacter");
        Assert.Contains(Definitions.kNotEnoughtGems, Screen());
        // Back to the free default race so that a game can be started and gems collected.
        Run("UI_ChracterCreateItem.Left");
        Run("UI_CharacterCreate.Create");
        Run("UI_Menu.SinglePlayer");
        Run("wait 1");

        // Drops a stack of 60 gems at the player's feet; after 2 s it has been picked up into
        // goods.
        game.dropManager.DropItem(game.player.transform.position, 0, 0, Item("gem"), 60, -1, false);
        Run("wait 2");
        Assert.Equal(60, game.goods.Gems);
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        Run("UI_Menu.CharacterSelect");
        // In the second slot the race costs 50 gems: 60 − 50 = 10, both in goods and in the
        // gemText label.
        Run("UI_CharacterSlot#2.Select");
        Run("UI_ChracterCreateItem.Right");
        Run("UI_CharacterCreate.BuyCharacter");
        Assert.Equal(10, game.goods.Gems);
        Assert.Contains("characterCreate/gemText: 10", Screen());
        // The unlocked race is created again after a restart with no further charge, so the gems
        // stay at 10.
        ElfCreatedAfterRestart();
        Assert.Equal(10, game.goods.Gems);
    }

    [Fact]
    public void ACharacterCardUsedUnlocksItsRaceForGood()
    {
        NewGame();
        Start();
        Continue();
        // The card goes into the inventory and is chosen with Pick(5); the swing uses it.
        Give("elfCard");
        Pick(5);
        Run("wait 1");
        Swing();
        Assert.Contains("Unlocked Character - Elf", Screen());
        // Slot index 4 is empty afterwards, so using the card consumes it.
        Assert.Equal(-1, Inv.InventorySlotItemId(4));
        ElfCreatedAfterRestart();
    }

    /// <summary>After a restart the elf shows unlocked, with no price, and a second character is made an elf.</summary>
    void ElfCreatedAfterRestart()
    {
        // Start() restarts the game, so the unlocked state must come from what was saved.
        Start();
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot#2.Select");
        Run("UI_ChracterCreateItem.Right");
        // A locked race shows "???" as its description and a buyCost element. Both are absent, so
        // the elf counts as unlocked.
        Assert.DoesNotContain("race/desc: ???", Screen());
        Assert.DoesNotContain("buyCost", Screen());
        Run("UI_CharacterCreate.Create");
        // The second slot's save (tag char_1) records race 1, the race reached by one step right
        // from the default.
        Assert.Equal(1, ES2.Load<Character>(Definitions.m_CharacterSavePath + "&tag=char_1").race);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>From town into the survival zone (its portal opened at the gatekeeper), then leaves the game.</summary>
    void LeaveFromSurvival()
    {
        EnterSurvival();
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
    }

    [Fact]
    public void ASavedSlotIsContinuedOrDeletedAfterItsPrompt()
    {
        NewGame();
        LeaveFromSurvival();
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        // Selecting the slot loads the saved character's nickname, and the ready button offers
        // Continue in place of a new single-player game.
        Assert.Equal("Hero", game.hero.nickname);
        Assert.Contains("readyContinue/label: Continue", Screen());
        Assert.DoesNotContain("readySingle", Screen());

        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Delete");
        // Answering "No" keeps the slot's save on disk.
        Run("click yesNoPrompt/noButton");
        Assert.True(ES2.Exists(slot0));
        // Asked again before the "No" has finished closing it: it shows.
        Run("UI_CharacterSlot.Delete");
        // Invokes the No button's handler directly, so the prompt is still closing when Delete is
        // asked again on the next line.
        game.hud.yesNoPrompt.noButton.onClick.Invoke();
        Run("UI_CharacterSlot.Delete");
        Run("wait 1");
        Assert.Contains("yesNoPrompt/desc: Delete the selected character?", Screen());
        Run("UI_CharacterSlot.Delete");
        Run("click yesNoPrompt/yesButton");
        // Confirming removes the character save and its inventory save, CheckSavedZone drops to
        // -1, and the slot's nickname leaves the screen.
        Assert.False(ES2.Exists(slot0));
        Assert.False(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=inventory_pSlot0"));
        Assert.Equal(-1, game.CheckSavedZone());
        Assert.DoesNotContain("UI_CharacterSlot_0/nickname", Screen());

        // A new game in the freed slot, left from town instead of from survival. Slot 0 is reused
        // and offers New Single Player again.
        NewGame("Bob");
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Assert.Equal(0, game.playerSlot);
        Assert.Contains("readySingle/label: New Single Player", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CharacterInfoShowsNicknameRaceAndUid()
    {
        NewGame("Ann");
        // The info panel is reached through the inventory and then its combine view, in that
        // order.
        Run("HudController.ShowInventory true");
        Run("HudController.ShowCombine");
        Run("HudController.ShowCharacterInfo");
        string screen = Screen();
        Assert.Contains("charInfo/mainContainer/nick: Ann", screen);
        Assert.Contains("charInfo/mainContainer/race: Human", screen);
        Assert.Contains("charInfo/mainContainer/uid: UID: " + game.uid, screen);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LeavingSavesThenReturnsToTheMenuAndQuitAsks()
    {
        NewGame();
        Run("HudController.LeaveGame");
        // "No" on the leave prompt keeps the game running.
        Run("click yesNoPrompt/noButton");
        Assert.True(game.Playing);
        LeaveFromSurvival();
        Assert.False(game.Playing);
        // Leaving from survival stores zone 1, unlike the -1 found after a slot is deleted.
        Assert.Equal(1, game.CheckSavedZone());
        Assert.Contains(Commands.ActiveComponents(typeof(Transform)), t => t.name == "mainMenu");

        Run("HudController.ShowQuit");
        // Declining the quit prompt closes it within the 1 s wait. A second ShowQuit opens it
        // again.
        Run("click quitPrompt/noButton");
        Run("wait 1");
        Assert.DoesNotContain("quitPrompt", Screen());
        Run("HudController.ShowQuit");
        Assert.Contains("quitPrompt/desc: Quit the game?", Screen());
        // Confirming sets Application.quitRequested.
        Run("click quitPrompt/yesButton");
        Assert.True(Application.quitRequested);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheIntroductionPlaysOnThisDevicesFirstGameOnly()
    {
        NewGame();
        Assert.Contains("conversation/mainContainer/npcName: Milk", Screen());
        // The tut1 PlayerPrefs key is set as the introduction starts. PlayerPrefs belong to the
        // device and not to a slot, so the next game skips the introduction.
        Assert.Equal(1, PlayerPrefs.GetInt("tut1", 0));
        // Two Next presses reach the end of the conversation and close it.
        Run("UI_Conversation.Next");
        Run("UI_Conversation.Next");
        Assert.DoesNotContain("conversation/", Screen());

        Start();
        Run("UI_Menu.CharacterSelect");
        Run("UI_CharacterSlot.Select");
        Run("UI_Menu.SinglePlayer");
        Run("wait 1");
        Assert.True(game.Playing);
        Assert.DoesNotContain("conversation/", Screen());
        Assert.Empty(EngineLoop.Errors);
    }
}
