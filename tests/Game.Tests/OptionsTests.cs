using System;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

/// <summary>J50–J60 (shared/jobs.md): saves, cloud save, restore, scores, share, screenshot, language,
/// sound, options, the white ball and the GM panel.</summary>
public class OptionsTests : GameTest
{
    /// <summary>
    /// The cloud save's file in the test directory.
    /// </summary>
    string CloudFile { get { return Path.Combine(dir, "gpg_cloudsave.sav"); } }

    /// <summary>
    /// True only when the cloud file's bytes equal those of c.es. File.ReadAllBytes throws if the
    /// cloud file does not exist yet, so tests use File.Exists before the first upload.
    /// </summary>
    bool CloudHoldsTheSave { get { return File.ReadAllBytes(CloudFile).SequenceEqual(File.ReadAllBytes(Path.Combine(dir, "c.es"))); } }

    [Fact]
    public void PlayQuitAndStartAgainBringTheSavesBack()
    {
        NewGame();
        // Gems and a friend are stored first. A ring is then equipped, and an item is moved into
        // storage box 0, each by press, enter, a 0.3 s wait and release.
        Run("Goods.AddGem 7");
        Run("FriendsController.AddFriend f00d Bob false");
        Run("HudController.ShowInventory true");
        Run("InventoryManager.AddToInventory regenRing 1 true");
        Run("UI_InventorySlot#5.Down");
        Run("UI_EquipementSlot#4.Enter");
        Run("wait 0.3");
        Run("UI_InventorySlot#5.Up");
        Run("HudController.ShowInventory false");
        Run("StorageKeeper.Trade");
        Run("Storage.LoadBox 0");
        Run("UI_InventorySlot#4.Down");
        Run("UI_ChestSlot.Enter");
        Run("wait 0.3");
        Run("UI_InventorySlot#4.Up");
        // The quit command must save everything before it sets Application.quitRequested.
        Run("quit");
        Assert.True(Application.quitRequested);

        // After the restart, the gems and the friend's nickname come back from the saves.
        Start();
        Assert.Equal(7, game.goods.Gems);
        Assert.Equal("Bob", game.friends.Nickname("f00d"));
        // A game left without opening the storage, then a quit from the menu, write nothing empty over the saves.
        Continue();
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        Run("quit");
        Start();
        Continue();
        string screen = Screen();
        // The sword is still in hotbar slot 0, and the stored item is no longer in the inventory.
        Assert.Contains("gameHUD/hotKeySlots/UI_InventorySlot_0/itemImage: [woodSword]", screen);
        Assert.DoesNotContain("[apple]", screen);
        Run("StorageKeeper.Trade");
        Run("Storage.LoadBox 0");
        screen = Screen();
        // Run's # indices are 1-based, as the FindIndex + 1 in ShopTests shows, while object names
        // are 0-based. That is why the ring dragged to #4 appears under UI_EquipementSlot_3.
        Assert.Contains("UI_EquipementSlot_3/itemImage: [regenRing]", screen);
        Assert.Contains("actualList/Slot_0/itemImage: [apple]", screen);
        // The friends list is saved under the tag "friendss".
        Assert.True(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=friendss"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheCharacterSaveGoesToTheCloudUnlessNewFlaggedOrLowOnBattery()
    {
        NewGame();
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        // The first leave after a new game uploads nothing.
        Assert.False(File.Exists(CloudFile));

        Start();
        Continue();
        Run("HudController.LeaveGame");
        Run("click yesNoPrompt/yesButton");
        // After a restart and Continue, leaving uploads the save, so the cloud copy equals c.es.
        Assert.True(CloudHoldsTheSave);

        Run("Goods.AddGem 5");
        // At 1% battery, quit skips the upload, so the cloud copy falls behind the gem change.
        SystemInfo.batteryLevel = 0.01f;
        Run("quit");
        Assert.False(CloudHoldsTheSave);
        SystemInfo.batteryLevel = 1f;
        // With full battery and 5 s of play, quit uploads again.
        Run("wait 5");
        Run("quit");
        Assert.True(CloudHoldsTheSave);
        // The save carries the time played, by which the service settles a conflict between devices.
        TimeSpan played = TimeSpan.Zero;
        // Reads back the saved game's metadata. Its TotalTimePlayed must cover at least the 5 s
        // waited.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("cloudsave", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (s, m) => played = m.TotalTimePlayed);
        Assert.True(played >= TimeSpan.FromSeconds(5));

        // After a score post of 501 and a gem change, quit leaves the cloud copy behind.
        Run("SocialController.PostHighScore 501");
        Run("Goods.AddGem 1");
        Run("quit");
        Assert.False(CloudHoldsTheSave);

        // Loading reads the saved game and changes nothing, as the code has it.
        Run("SocialController.LoadFromCloud");
        Run("click yesNoPrompt/yesButton");
        // The gems stay at 6, the 5 and the 1 added above.
        Assert.Equal(6, game.goods.Gems);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACodeRestoresTheSaveFromTheServerWhenItsAnswerMatchesTheUid()
    {
        const string check = "https://talvoria.com/app/PSG2RE.php";
        try
        {
            // The c.es bytes are taken while the gems are 42. The gems then drop to 0, so a
            // restore shows by the count going back up.
            Run("Goods.AddGem 42");
            byte[] saved = File.ReadAllBytes(Path.Combine(dir, "c.es"));
            Run("Goods.RemoveGems 42");
            Run("HudController.ShowOptions");
            Run("InputField.set_text CODE1");
            // With no canned answer from the server, the redeem changes nothing.
            Run("click redeemButton");
            Run("wait 1");
            Assert.Equal(0, game.goods.Gems);

            // The server's answer is a file name and an MD5 hash, separated by a comma. A hash of
            // any string other than the uid is refused.
            WWW.Responses[check] = Encoding.UTF8.GetBytes("file1," + Helpers.Md5Sum("someone else"));
            // The download of file1 returns the 42-gem save taken above.
            WWW.Responses["https://talvoria.com/app/PSG2S.php?webfilename=file1"] = saved;
            Run("InputField.set_text CODE1");
            Run("click redeemButton");
            Run("wait 1");
            Assert.Equal(0, game.goods.Gems);

            // Only when the hash is the MD5 of game.uid does the save get restored, bringing back
            // the 42 gems and showing "Data restored".
            WWW.Responses[check] = Encoding.UTF8.GetBytes("file1," + Helpers.Md5Sum(game.uid));
            Run("InputField.set_text CODE1");
            Run("click redeemButton");
            Run("wait 1");
            Assert.Equal(42, game.goods.Gems);
            Assert.Contains("Data restored", Screen());
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            WWW.Responses.Clear();
        }
    }

    [Fact]
    public void DeathInSurvivalPostsTheDaysAndTheSignInShowsInOptions()
    {
        NewGame();
        Run("HudController.ShowOptions");
        // In town the options panel has no Google sign-in button. The second ShowOptions closes
        // the panel again.
        Assert.DoesNotContain("googleSigninButton", Screen());
        Run("HudController.ShowOptions");
        Run("SocialController.GetHighScores");
        // GetHighScores shows the same leaderboard that the survival score is reported to below.
        Assert.Equal("YOUR_LEADERBOARD_ID", PlayGamesPlatform.Instance.LastLeaderboardShown);

        EnterSurvival();
        Run("PlayerController.Suicide");
        // Dying in survival reports a score of 1 to that leaderboard, and it is the only score
        // reported.
        Assert.Equal(new[] { 1L }, Social.ReportedScores.Select(s => s.Value));
        Assert.Equal("YOUR_LEADERBOARD_ID", Social.ReportedScores[0].Key);

        Run("SocialController.PostHighScore 501");
        // A post of 501 adds no report and makes Hacker() return true.
        Assert.Single(Social.ReportedScores);
        Assert.True(game.Hacker());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GameOverFlashesThenShowsAndSharesTheScreenshot()
    {
        try
        {
            NewGame();
            string store = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
            Run("SocialController.PostFacebook");
            // The Facebook share carries the store link built from the bundle identifier, together
            // with the share description.
            Assert.Equal(store, FB.LastShare.ContentURL.ToString());
            Assert.Equal("Super multiplayer survival fun!", FB.LastShare.ContentDescription);
            // By message: the activity starts a share intent with the share text and the store link.
            Run("SocialController.ShareOthers");
            // AndroidJavaObject.Calls records each call as a tuple of object, method and
            // arguments. There must be exactly one startActivity, on currentActivity, and its
            // first argument is the intent object that got the EXTRA_TEXT extra.
            var start = AndroidJavaObject.Calls.Single(c => c.Item2 == "startActivity");
            Assert.Equal("currentActivity", start.Item1.className);
            Assert.Contains(AndroidJavaObject.Calls, c => c.Item1 == start.Item3[0] && c.Item2 == "putExtra"
                && (string)c.Item3[0] == "EXTRA_TEXT" && (string)c.Item3[1] == Definitions.kShareTextText + " - " + store);

            Run("PlayerController.Suicide");
            Run("wait 0.2");
            // Death shows a white flash within 0.2 s. By 2.2 s the flash is gone, screenshot.png
            // has been written, and the game-over panel shows it with the score of 1.
            Assert.Contains("hud/flash: [white]", Screen());
            Run("wait 2");
            Assert.DoesNotContain("[white]", Screen());
            Assert.True(File.Exists(Path.Combine(dir, "screenshot.png")));
            Assert.Contains("gameover/screenshotImage: []", Screen());
            Assert.Contains("gameover/score: 1", Screen());
            // The screenshot shown is 400 pixels wide.
            Assert.Equal(400, game.hud.gameover.screenshotImage.sprite.texture.width);
            // The next game over's screenshot replaces this one, whose sprite and texture go.
            Sprite first = game.hud.gameover.screenshotImage.sprite;
            Texture2D firstTexture = first.texture;
            Run("UI_Gameover.ReturnToTown");
            Run("PlayerController.Suicide");
            Run("wait 2.2");
            // Unity's overloaded == reports destroyed objects as null, so this checks that the
            // first sprite and texture were destroyed when the new screenshot replaced them.
            Assert.True(first == null && firstTexture == null && game.hud.gameover.screenshotImage.sprite != null);

            // With no server the upload fails: no share, the button works again.
            ShareRecord before = FB.LastShare;
            Run("click fbShareButton");
            Assert.Same(before, FB.LastShare);
            // The failed upload leaves the share button interactable.
            Assert.True(((UnityEngine.UI.Button)Commands.ActiveComponents(typeof(UnityEngine.UI.Button)).Single(b => b.name == "fbShareButton")).interactable);

            // An empty response body counts as a successful upload. The photo link then ends in
            // "_" + the device's unique identifier + ".png".
            WWW.Responses["https://www.gamestudio.example/2048/upload.php"] = new byte[0];
            Run("click fbShareButton");
            Run("wait 0.1");
            Assert.StartsWith("http://www.gamestudio.example/2048/2048images/survive", FB.LastShare.PhotoURL.ToString());
            Assert.EndsWith("_" + SystemInfo.deviceUniqueIdentifier + ".png", FB.LastShare.PhotoURL.ToString());
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            WWW.Responses.Clear();
        }
    }

    [Fact]
    public void EachPressSwitchesToTheNextLanguageAndTheChoiceIsKept()
    {
        Run("HudController.ShowOptions");
        // Each press moves to the next language. After three presses the label and the title are
        // in Spanish.
        Run("click languageButton");
        Assert.Contains("mainContainer/title: 選項", Screen());
        Run("click languageButton");
        Run("click languageButton");
        Assert.Contains("mainContainer/languageButton/label: Idioma", Screen());
        Assert.Contains("mainContainer/title: Opciones", Screen());
        // An address has no translation: it stays as it is.
        Assert.Contains("supportButton/label: support@studio.example", Screen());

        // The choice is kept across the restart. Two more presses, five in all, bring back
        // English, so the cycle has five languages.
        Start();
        Run("HudController.ShowOptions");
        Assert.Contains("mainContainer/title: Opciones", Screen());
        Run("click languageButton");
        Run("click languageButton");
        Assert.Contains("mainContainer/title: Options", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SoundAndMusicTogglesAreKeptAcrossARestart()
    {
        Run("HudController.ShowOptions");
        // Index 0 is the sound toggler and index 1 the music toggler. The icon colour shows each
        // one's state.
        var sound = game.hud.options.GetComponentsInChildren<UI_SoundToggler>()[0];
        Assert.Equal(sound.onColor, sound.icon.color);
        Run("click soundButton");
        // Sound off is stored as 0 under "sound", and the icon switches to offColor. Music is
        // untouched.
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
        Assert.Equal(sound.offColor, sound.icon.color);
        Assert.Equal(1, PlayerPrefs.GetInt("music", 1));
        Run("click musicButton");
        // Two music presses turn music off and on again, so "music" is back at 1.
        Run("click musicButton");
        Assert.Equal(1, PlayerPrefs.GetInt("music", 1));

        Start();
        Run("HudController.ShowOptions");
        var toggler = game.hud.options.GetComponentsInChildren<UI_SoundToggler>();
        // After the restart, both icon colours are read back from the stored PlayerPrefs.
        Assert.Equal(toggler[0].offColor, toggler[0].icon.color);
        Assert.Equal(toggler[1].onColor, toggler[1].icon.color);
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OptionsOfferRedeemOnlyInTheMenuAndMailSupportWithTheUid()
    {
        Run("HudController.ShowOptions");
        // In the main menu the options panel offers Redeem.
        Assert.Contains("redeemButton/label: Redeem", Screen());
        Run("click supportButton");
        // The support button opens a mail link with a fixed subject. Its URL-encoded body ends
        // with the uid.
        Assert.StartsWith("mailto:support@studio.example?subject=Account%20Support&body=", Application.lastOpenedURL);
        Assert.EndsWith("UID%3A%20" + game.uid, Application.lastOpenedURL);
        Run("HudController.ShowOptions");
        // A second ShowOptions closes the panel within 0.2 s.
        Run("wait 0.2");
        Assert.DoesNotContain("options/", Screen());

        NewGame();
        Run("HudController.ShowOptions");
        Assert.Contains("languageButton", Screen());
        // During a game the panel keeps the language button but has no redeem button.
        Assert.DoesNotContain("redeemButton", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheWhiteBallIgnoresClicksAndTheGmPanelHidesItself()
    {
        Assert.Contains("secretWhiteBall/ball: [whiteBall]", Screen());
        // No number of clicks on the ball creates a save under its tag.
        for (int i = 0; i < 168; i++) Run("SecretWhiteBall.Click");
        Assert.False(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=secretWhiteBall"));

        Assert.Empty(Commands.ActiveComponents(typeof(UI_MPanel)));
        // FindObjectsOfTypeAll also finds the inactive panel. Activating it makes it switch itself
        // off again at once.
        var panel = Resources.FindObjectsOfTypeAll<UI_MPanel>()[0];
        panel.gameObject.SetActive(true);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }
}
