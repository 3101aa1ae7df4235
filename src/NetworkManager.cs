using UnityEngine;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon session flow: single player is an offline room; online, a room is found, created (public or
/// private) or joined through a friend, and the master starts the game for everyone. Keeps the room's
/// PlayerControllers by network id. Photon calls the On... methods by name.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    /// <summary>While set, the host applies no hits and drops no loot (Enemy, Resource).</summary>
    public static bool resumeWipe;

    const string kPlayerPrefab = "Player";
    /// <summary>The player list shows four rows and the indicators point at three teammates.</summary>
    const byte kMaxPlayers = 4;

    /// <summary>Trade stalls of the players in an online room.</summary>
    [SerializeField] private TradeController trade;

    private readonly Dictionary<int, PlayerController> players = new Dictionary<int, PlayerController>();
    private bool online;

    public void Singleplayer()
    {
        online = false;
        PhotonNetwork.offlineMode = true;
        SetLocalPlayer();
        PhotonNetwork.CreateRoom(null, new RoomOptions(), TypedLobby.Default);
    }

    public void Multiplayer()
    {
        if (PhotonNetwork.connected && !PhotonNetwork.offlineMode) return;
        online = true;
        PhotonNetwork.offlineMode = false;
        SetLocalPlayer();
        PhotonNetwork.AuthValues = new AuthenticationValues(GameController.instance.uid);
        // Uses the region UI_Menu.CustomMultiplayer stored, if any.
        PhotonNetwork.ConnectToBestCloudServer(Definitions.BuildVersion);
    }

    /// <summary>Name, race and starting zone other players read from the custom properties.</summary>
    void SetLocalPlayer()
    {
        Character hero = GameController.instance.hero;
        PhotonNetwork.playerName = hero.nickname;
        Hashtable properties = new Hashtable();
        properties["race"] = hero.race;
        properties["zone"] = -1;
        properties["dead"] = 0;
        PhotonNetwork.player.SetCustomProperties(properties);
    }

    public void FindGame()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public void CreatePrivateRoom()
    {
        CreateRoom(false);
    }

    void CreateRoom(bool visible)
    {
        RoomOptions options = new RoomOptions();
        options.isVisible = visible;
        options.maxPlayers = kMaxPlayers;
        PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
    }

    /// <summary>Joins the room a friend is in (FriendInfo.Room).</summary>
    public void JoinFriendGame(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    /// <summary>Asks which friends are online; without friends or a lobby to ask, the list opens empty.</summary>
    public void FindFriends()
    {
        FriendsController friends = GameController.instance.friends;
        if (!friends.HasFriends() || !PhotonNetwork.FindFriends(friends.Friends()))
        {
            GameController.instance.hud.menu.ShowFriendsList(null);
        }
    }

    public void StartingGame()
    {
        GameController.instance.server.StartingGame();
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public void DisconnectAndSync()
    {
        Disconnect();
        GameController.instance.social.SaveToCloud();
    }

    /// <summary>Called by each PlayerController's Start. The local one becomes GameController.player and
    /// gets the chosen hero; offline the game then starts at once.</summary>
    public void AddPlayer(PlayerController player)
    {
        PhotonView view = player.PhotonView;
        players[player.NetID] = player;
        if (view.isMine)
        {
            GameController.instance.player = player;
            player.InitCharacter(GameController.instance.hud.characterCreate.RaceAssetAtIndex(GameController.instance.hero.race));
        }
        if (!online)
        {
            if (view.isMine) StartingGame();
            return;
        }
        GameController.instance.hud.playerList.PlayerJoin(view.owner);
        trade.PlayerJoin(view.owner);
    }

    public PlayerController FindPlayer(int netId)
    {
        PlayerController player;
        return players.TryGetValue(netId, out player) ? player : null;
    }

    void OnJoinedRoom()
    {
        PhotonNetwork.Instantiate(kPlayerPrefab, GameController.instance.map.townEntry.position, Quaternion.identity, 0);
        if (!online) return;
        PhotonPlayer[] inRoom = PhotonNetwork.playerList;
        for (int i = 0; i < inRoom.Length; i++)
        {
            GameController.instance.hud.menu.PlayerJoin(inRoom[i]);
        }
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        CreateRoom(true);
    }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        bool full = (short)codeAndMsg[0] == Definitions.kGameFullError;
        GameController.instance.hud.message.Show(full ? Definitions.kGameFullText : (string)codeAndMsg[1], true);
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        GameController.instance.hud.menu.PlayerJoin(player);
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        players.Remove(player.ID);
        GameController.instance.hud.menu.Disconnected(player.userId);
        GameController.instance.hud.playerList.PlayerLeft(player);
        GameController.instance.hud.playerIndicator.Remove(player);
        trade.PlayerLeft(player);
    }

    /// <summary>Another player's published offer changed: its stall shows it, or empties (id -1).</summary>
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];
        Hashtable props = (Hashtable)playerAndUpdatedProps[1];
        if (player.isLocal || !props.ContainsKey(TradeNode.kTradeId)) return;
        int id = (int)props[TradeNode.kTradeId];
        if (id == -1) trade.FindAndClear(player);
        else trade.FindAndLoad(player, id, (int)props[TradeNode.kTradePrice], (int)props[TradeNode.kTradeQty]);
    }

    void OnUpdatedFriendList()
    {
        GameController.instance.hud.menu.ShowFriendsList(PhotonNetwork.Friends);
    }

    void OnLeftRoom()
    {
        LeftRoom();
    }

    void OnDisconnectedFromPhoton()
    {
        LeftRoom();
    }

    void LeftRoom()
    {
        players.Clear();
        GameController.instance.player = null;
        GameController.instance.hud.menu.Connected(false);
        GameController.instance.hud.playerList.ClearList();
        GameController.instance.hud.playerIndicator.Reset();
        if (online) trade.Clear();
    }
}
