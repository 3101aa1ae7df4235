/*
 * Drives the game through the host's typed commands and the text dump of the screen to check chat,
 * emotes, friends, the trade stall, the player list and the master's RPCs. Every fact starts on a
 * fresh data folder. Most reach town through NewGame, while the two friends-list facts work from
 * the menu. Friend and InRoom fill server-side objects by setting their properties through
 * reflection. An RPC sent to PhotonNetwork.player runs here as the incoming call another player
 * would make. Every fact ends by asserting EngineLoop.Errors is empty, so any error logged on the
 * way fails it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J42–J49 chat, emotes, friends, trade stall, player list and host sync (shared/jobs.md).
/// Single player is PUN's offline room, where the local player is alone and master; what another
/// player would send arrives here as the RPC it sends.</summary>
public class SocialTests : GameTest
{
    /// <summary>
    /// Counts the screen lines that contain part. For example, two rows reading "nicknameText: Sam"
    /// give 2, which is how a test proves a row was not added twice.
    /// </summary>
    static int Count(string text, string part)
    {
        return text.Split('\n').Count(line => line.Contains(part));
    }

    [Fact]
    public void ChatLineShowsAsNameAndTextForItsTime()
    {
        NewGame("Hero");
        Run("UI_Chat.Show true");
        Run("UI_Chat.HideActions false");
        Run("InputField.set_text hello there");
        Run("UI_Chat.ChatMessage");
        // This second send finds the input already emptied by the first, so it must add no line;
        // the count of 1 below proves it.
        Run("UI_Chat.ChatMessage");
        Assert.Equal("", game.hud.chat.input.text);
        Assert.Equal(1, Count(Screen(), "chat/mainContainer/list/messagePrefab(Clone)/text: Hero: hello there"));
        // Still shown at 12.5 s and gone by 13.5 s, so the line's display time lies between those
        // two.
        Run("wait 12.5");
        Assert.Contains("Hero: hello there", Screen());
        Run("wait 1");
        Assert.DoesNotContain("Hero: hello there", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EmoteBubbleShowsOverThePlayerForItsTime()
    {
        NewGame();
        Run("UI_Chat.Show true");
        Run("UI_Chat.HideActions false");
        Run("UI_Chat.ToggleEmote");
        Assert.Contains("emoteContainer/UI_EmoteButton_1/image: [emoteSad]", Screen());
        // The second active button, counting from one, is the one shown above with emoteSad;
        // sending it also closes the emote panel.
        Run("UI_EmoteButton#2.Send");
        Assert.False(game.hud.chat.emoteContainer.activeSelf);
        var bubble = Field<SpriteRenderer>(game.player, "emote");
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Equal("emoteSad", bubble.sprite.name);
        // A second emote before the first is gone gets its own full time.
        Run("wait 3");
        Run("UI_Chat.SendEmote 0");
        // The first emote went out at t=0 and the second at t=3. The bubble is still up at t=7.4
        // and gone at t=7.6, so its time was counted from t=3, lasting between 4.4 and 4.6 s; a
        // timer counted from t=0 would already have ended.
        Run("wait 4.4");
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Equal("emoteHappy", bubble.sprite.name);
        Run("wait 0.2");
        Assert.False(bubble.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A friend as the server's FindFriends answer lists it (only an online connection gets one).</summary>
    static FriendInfo Friend(string uid, bool online, string room)
    {
        var friend = new FriendInfo();
        // Name carries the user id, because friends are matched by uid and not by nickname.
        typeof(FriendInfo).GetProperty("Name").SetValue(friend, uid);
        typeof(FriendInfo).GetProperty("IsOnline").SetValue(friend, online);
        typeof(FriendInfo).GetProperty("Room").SetValue(friend, room);
        return friend;
    }

    [Fact]
    public void FriendsAddedByUidStayAfterARestartAndGoWithTheirPrompts()
    {
        Run("UI_Menu.ShowAddFriend");
        // With the field still empty, the add is refused and stores nothing.
        Run("UI_AddFriend.AddFriend");
        Assert.False(game.friends.HasFriends());
        Run("TMP_InputField.set_text sam1");
        Run("UI_AddFriend.AddFriend");
        Run("UI_Menu.ShowAddFriend");
        Run("TMP_InputField.set_text kim2");
        Run("UI_AddFriend.AddFriend");
        // No add panel is left active, so each successful add closes the panel; that is why
        // ShowAddFriend reopens it before the second add.
        Assert.Empty(Commands.ActiveComponents(typeof(UI_AddFriend)));

        // A new run on the same folder brings the friends back from saved data, in the order they
        // were added.
        Start();
        Assert.Equal(new[] { "sam1", "kim2" }, game.friends.Friends());
        game.hud.menu.ShowFriendsList(new List<FriendInfo> { Friend("sam1", false, ""), Friend("kim2", false, "") });
        // The first row is sam1's; its removal waits for the yes/no prompt, whose text shows after
        // the half-second wait.
        Run("UI_FriendListItem.RemoveFriend");
        Run("wait 0.5");
        Assert.Contains("yesNoPrompt/desc: Remove friend?", Screen());
        Run("click yesNoPrompt/yesButton");
        Assert.Equal(new[] { "kim2" }, game.friends.Friends());
        // The removed friend's row goes at once, leaving only kim2's.
        Assert.Single(Commands.ActiveComponents(typeof(UI_FriendListItem)));
        // The rows go with their panel.
        Run("UI_Menu.HideFriendsList");
        Assert.Empty(Commands.ActiveComponents(typeof(UI_FriendListItem)));

        Run("FriendsController.Clear");
        // Answering no keeps the list; only the yes below clears it, and the restart at 586 shows
        // that the clear was saved.
        Run("click yesNoPrompt/noButton");
        Assert.True(game.friends.HasFriends());
        Run("FriendsController.Clear");
        Run("wait 0.5");
        Assert.Contains("yesNoPrompt/desc: Clear friends list?", Screen());
        Run("click yesNoPrompt/yesButton");
        Start();
        Assert.False(game.friends.HasFriends());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FriendRequestAcceptAddsTheFriendAndDeclineDropsIt()
    {
        NewGame();
        // Another player's RequestFriend reaches this one; a repeated request keeps one row.
        game.server.photonView.RPC("FriendRequestFrom", PhotonNetwork.player, "sam1", "Sam");
        // A repeat of the same sender's request, which must not add a second row.
        game.server.photonView.RPC("FriendRequestFrom", PhotonNetwork.player, "sam1", "Sam");
        Assert.Equal(1, Count(Screen(), "nicknameText: Sam"));
        // Accepting stores the friend under the nickname the request carried.
        Run("UI_FriendRequestAction.Accept");
        Assert.Equal("Sam", game.friends.Nickname("sam1"));
        Assert.Contains(Definitions.kAddedFriendText, Screen());

        game.server.photonView.RPC("FriendRequestFrom", PhotonNetwork.player, "kim2", "Kim");
        Run("UI_FriendRequestAction.Decline");
        Assert.False(game.friends.IsFriend("kim2"));
        Assert.DoesNotContain("nicknameText: Kim", Screen());

        // The other side of an accepted request.
        game.server.photonView.RPC("AcceptFriendRequest", PhotonNetwork.player, "lee3", "Lee");
        // The other side's acceptance adds the friend directly, with no request row to act on.
        Assert.Equal("Lee", game.friends.Nickname("lee3"));

        // A request to the same player waits 30 s.
        Assert.Equal("-> True", Run("UI_PlayerList.CanAdd kim2"));
        // Kim's request had been declined, yet the first CanAdd is allowed and starts the wait. A
        // second call at once is refused, and after 30 s it is allowed again.
        Assert.Equal("-> False", Run("UI_PlayerList.CanAdd kim2"));
        Run("wait 30");
        Assert.Equal("-> True", Run("UI_PlayerList.CanAdd kim2"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FriendRowsShowWhoIsOnlineBehindTheLicenceCheck()
    {
        Run("UI_Menu.Multiplayer");
        // With no connection, the multiplayer menu only waits.
        Assert.Contains("Waiting for connection.", Screen());
        game.friends.AddFriend("sam1", "Sam", true);
        game.friends.AddFriend("kim2", "Kim", true);
        // Not connected online, the friends list opens without asking anyone.
        Run("UI_Menu.JoinFriendGame");
        Assert.True(Field<GameObject>(game.hud.menu, "friendsContainer").activeSelf);
        Assert.Empty(Commands.ActiveComponents(typeof(UI_FriendListItem)));

        // Sam is offline in a room and Kim is online, so the icons differ, but both rows still get
        // a Join button.
        game.hud.menu.ShowFriendsList(new List<FriendInfo> { Friend("sam1", false, "room"), Friend("kim2", true, "kimsRoom") });
        string screen = Screen();
        Assert.Contains("friendListPrefab(Clone)/nickname: Sam", screen);
        Assert.Contains("friendListPrefab(Clone)/onlineIcon: [offline]", screen);
        Assert.Contains("friendListPrefab(Clone)/onlineIcon: [online]", screen);
        Assert.Equal(2, Count(screen, "/join: Join"));
        // The first row is Sam's; joining an offline friend is refused with a message.
        Run("UI_FriendListItem.Join");
        Assert.Contains("Player is offline", Screen());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TradeStallTakesTheItemAtItsPrice()
    {
        NewGame("Hero");
        Run("HudController.ShowTrade");
        // Puts the book into the next free slot before any slot is picked.
        Run("InventoryManager.AddToInventory comboBook 1 false");
        Pick(5);
        Run("UI_Trade.Accept");
        // What Pick(5) chose leaves the stall without an item, so Accept is refused.
        Assert.Contains("Missing trade item", Screen());

        Pick(4);
        // The price clamps at 99999. Subtracting 100000 brings it down to its floor of 1, and
        // adding 24 then gives 25, matching "1 x 25" below.
        Run("UI_Trade.AddPrice 100000");
        Assert.Contains("trade/mainContainer/priceText: 99999", Screen());
        Run("UI_Trade.AddPrice -100000");
        Run("UI_Trade.AddPrice 24");
        Run("UI_Trade.Accept");
        // Pick(4) took the fourth slot, index 3, which is now empty; the offer's item id 50 is
        // published in the player's tradeId property.
        Assert.Equal(0, Inv.InventorySlotItemQty(3));
        Assert.Equal("1 x 25<sprite=4>", game.myTradeNode.priceText.text);
        Assert.Equal(50, PhotonNetwork.player.customProperties["tradeId"]);

        // Another player's node for this player shows the same stall.
        TradeNode other = game.myTradeNode.transform.parent.GetChild(1).GetComponent<TradeNode>();
        // The nodes' second child is used as another player's view of this player's stall.
        other.SetOwner(PhotonNetwork.player);
        other.LoadItemContent();
        Assert.Equal("Hero", other.nameText.text);
        Assert.Equal("1 x 25<sprite=4>", other.priceText.text);

        Run("HudController.ShowTrade");
        Pick(1);
        Run("UI_Trade.Accept");
        Assert.Contains("There is already a trade.", Screen());
        // A second offer is refused, and the item in slot 0 (id 30) stays there.
        Assert.Equal(30, Inv.InventorySlotItemId(0));

        // The owner's swing takes the offer back, once the items fit.
        Run("HudController.ShowInventory false");
        // 21 axes leave no room for the offer to come back, so the first swing only reports a full
        // inventory.
        Give("axe", 21);
        SwingAt(game.myTradeNode);
        Assert.Contains(Definitions.kInventoryFullText, Screen());
        Assert.False(game.myTradeNode.Empty);
        Inv.RemoveItems(Item("axe").id, 21);
        SwingAt(game.myTradeNode);
        Assert.True(game.myTradeNode.Empty);
        Assert.Equal(-1, PhotonNetwork.player.customProperties["tradeId"]);

        // Sam's stall follows his offer; his price in coins buys it, too few coins buy nothing.
        PhotonPlayer sam = InRoom(new PhotonPlayer(), "Sam", "sam1", 1);
        // After PlayerJoin, nodes[2] is Sam's stall, and it follows his trade properties.
        TradeController trade = game.networkManager.GetComponentInChildren<TradeController>();
        trade.PlayerJoin(sam);
        sam.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "tradeId", 50 }, { "tradeQty", 3 }, { "tradePrice", 25 } });
        Assert.Equal("3 x 25<sprite=4>", trade.nodes[2].priceText.text);
        Give("coinCurrency", 24);
        SwingAt(trade.nodes[2]);
        // 24 coins against a price of 25 buys nothing, and neither coins nor items change.
        Assert.Contains(Definitions.kNotEnoughtCoins, Screen());
        Assert.True(Inv.HaveItems(1, 24) && !Inv.HaveItems(50, 2));
        Give("coinCurrency");
        SwingAt(trade.nodes[2]);
        Assert.False(Inv.HaveItems(1, 1));
        // With the 25th coin, all coins (id 1) are paid. The 1 item 50 taken back from the stall
        // plus Sam's 3 make 4.
        Assert.True(Inv.HaveItems(50, 4));
        Assert.True(trade.nodes[2].Empty);
        sam.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "tradeId", 50 }, { "tradeQty", 1 }, { "tradePrice", 5 } });
        sam.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "tradeId", -1 } });
        // A new offer followed by tradeId -1 leaves Sam's node empty.
        Assert.True(trade.nodes[2].Empty);

        // A buyer's RPC pays this player, whose stall then empties for everyone.
        Run("HudController.ShowTrade");
        // Pick counts slots from one, so the index found is raised by one.
        Pick(Inv.SlotIndexWithItemQuantity(50, 1) + 1);
        Run("UI_Trade.AddPrice 24");
        Run("UI_Trade.Accept");
        // The buyer's RPC pays the price of 25 in coins to this player.
        game.server.photonView.RPC("RpcTradeSold", PhotonNetwork.player, 25);
        Assert.True(Inv.HaveItems(1, 25));
        Assert.True(game.myTradeNode.Empty);
        Assert.Equal(-1, PhotonNetwork.player.customProperties["tradeId"]);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A player of an online room as the server lists it, with the user id it signed in with.</summary>
    static PhotonPlayer InRoom(PhotonPlayer player, string name, string uid, int race)
    {
        player.name = name;
        typeof(PhotonPlayer).GetProperty("userId").SetValue(player, uid);
        player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "race", race } });
        return player;
    }

    [Fact]
    public void PlayerListShowsTheRoomsPlayersAndToggles()
    {
        NewGame("Hero");
        // Online, NetworkManager.AddPlayer lists each player of the room as its avatar starts.
        PhotonPlayer sam = InRoom(new PhotonPlayer(), "Sam", "sam1", 1);
        // The player's own row, with race 0, shows the human face; Sam's race 1 shows the elf
        // face.
        game.hud.playerList.PlayerJoin(InRoom(PhotonNetwork.player, "Hero", game.uid, 0));
        game.hud.playerList.PlayerJoin(sam);
        Run("UI_PlayerList.Toggle");
        string screen = Screen();
        Assert.Contains("playerList/mainContainer/actualList/playerListPrefab(Clone)/title: Hero", screen);
        Assert.Contains("playerListPrefab(Clone)/characterFace: [human]", screen);
        Assert.Contains("playerListPrefab(Clone)/characterFace: [elf]", screen);
        UI_RoomListItem samRow = game.hud.playerList.actualList.GetChild(1).GetComponent<UI_RoomListItem>();
        // Sam's row, the second one, offers adding a friend; after the add, the button hides.
        Assert.True(samRow.addFriendButton.activeSelf);
        Run("UI_RoomListItem#2.AddFriend");
        Assert.Equal("Sam", game.friends.Nickname("sam1"));
        Assert.False(samRow.addFriendButton.activeSelf);
        Assert.Contains(Definitions.kAddedFriendText, Screen());

        // Four rows at most; a player who leaves loses the row.
        for (int i = 0; i < 3; i++) game.hud.playerList.PlayerJoin(sam);
        // Five joins in all give only four rows.
        Assert.Equal(4, Count(Screen(), "playerListPrefab(Clone)/title: "));
        game.hud.playerList.PlayerLeft(sam);
        // One PlayerLeft removes every row of Sam's, leaving only the player's own.
        Assert.Equal(1, Count(Screen(), "playerListPrefab(Clone)/title: "));
        Run("UI_PlayerList.Toggle");
        Assert.DoesNotContain("playerListPrefab(Clone)", Screen());

        // Another player's avatar gets an indicator with its race face (the room's only avatar stands in).
        sam.TagObject = game.player;
        // The indicator takes its face from the player's race property (1, elf) and follows the
        // avatar in TagObject.
        game.hud.playerIndicator.Add(sam);
        Run("wait 0.1");
        PlayerIndicator arrow = game.hud.playerIndicator.myTransform.GetComponentInChildren<PlayerIndicator>();
        Assert.Equal("elf", arrow.image.sprite.name);
        Assert.False(arrow.image.enabled);
        game.hud.playerIndicator.Reset();
        // Reset deactivates the indicators that were added.
        Assert.False(arrow.IsActive);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void HostRpcsAlignTimeSendThePortalResetTheZoneAndSendHome()
    {
        NewGame();
        // A player arriving asks the master for the time; the master's answer sets the clock.
        game.server.GetTime(PhotonNetwork.player);
        // The answer's two values set the clock's current time (15) and its day (3).
        game.server.photonView.RPC("RpcSetTime", PhotonNetwork.player, 15, 3);
        Assert.Equal(15, game.time.currentTime);
        Assert.Equal(3, (int)game.time.day);

        // A late joiner asks which portal is open.
        Run("TownController.EnableTeleporter 0");
        game.server.GetEnabledTeleporter(PhotonNetwork.player);
        Assert.Equal(0, game.town.GetActiveTeleporter());

        // The last one out of a zone resets it; in town nothing is reset.
        Run("ArenaMapController.Init true");
        // Zone 0 gets one slime while the player stays in town.
        Run("ArenaMapController.AddEnemy 0 0 slime");
        Enemy slime = game.map.Zone(0).enemiesSpawned[0];
        // Zone -1 is town, so the slime stays active.
        Run("ServerController.ResetZone -1");
        Assert.True(slime.gameObject.activeSelf);
        Run("ServerController.CheckLastManForReset");
        // No player is in zone 0, so the check resets it and the slime is deactivated.
        Assert.False(slime.gameObject.activeSelf);

        // The master sends everyone home.
        game.server.photonView.RPC("RpcReturnHome", PhotonTargets.MasterClient);
        // The local player is the offline room's master, so the call runs here: no zone, no open
        // portal, and the player at the town entry.
        Assert.Equal(-1, game.map.myCurrentZone);
        Assert.Equal(-1, game.town.GetActiveTeleporter());
        Assert.Equal(game.map.townEntry.position.x, game.player.Position.x);
        Assert.Empty(EngineLoop.Errors);
    }
}
