using UnityEngine;

/// <summary>What chat, friends and trade (J42–J49) need in the scene.</summary>
public static partial class Scene
{
    static partial void SocialParts(GameController game)
    {
        HudController hud = game.hud;

        // The emotes and their buttons in the emote panel (a button's sibling index is its emote).
        hud.chat.emotes = new[] { Sprite.Blank("emoteHappy"), Sprite.Blank("emoteSad"), Sprite.Blank("emoteAngry"), Sprite.Blank("emoteLove") };
        Children<UI_EmoteButton>(hud.chat.emoteContainer.transform, hud.chat.emotes.Length, null);

        // The menu's add-friend panel, and the offline/online icons of the friend rows.
        var addFriend = Get<GameObject>(hud.menu, "addFriendPanel");
        addFriend.AddComponent<UI_AddFriend>();
        SceneLoader.Fill(addFriend);
        Get<GameObject>(hud.menu, "friendListPrefab").GetComponent<UI_FriendListItem>().onlineIcons = new[] { Sprite.Blank("offline"), Sprite.Blank("online") };

        // An indicator is given its player and target when it is added.
        var indicator = hud.playerIndicator.indicatorPrefab.GetComponent<PlayerIndicator>();
        Share(indicator, "player", null);
        Share(indicator, "target", null);

        // The trade stalls, standing in town right of the hatchery: node 0 is the local player's own.
        var trade = Get<TradeController>(game.networkManager, "trade");
        Array(trade, "nodes", 4);
        for (int i = 0; i < trade.nodes.Length; i++)
        {
            trade.nodes[i].transform.position = game.town.transform.position + new Vector3(46 + 2 * i, 0, 0);
            trade.nodes[i].gameObject.layer = Definitions.kInteractableLayer;
            trade.nodes[i].gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        Share(game, "myTradeNode", trade.nodes[0]);
    }
}
