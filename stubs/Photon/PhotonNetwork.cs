// Stand-in for Photon PUN classic's PhotonNetwork (PUN and its servers are not available here).
// Offline mode is a full in-process loopback; online it talks to Photon.StandInServer, whose rooms
// hold only the local player. Callbacks (OnJoinedRoom, ...) go by method name to every active
// MonoBehaviour at the next EngineLoop.AfterUpdate, as a network answer would arrive.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;

public static class PhotonNetwork
{
    /// <summary>Prefabs PhotonNetwork.Instantiate knows, by name; the host fills it. Reset keeps it.</summary>
    public static Dictionary<string, GameObject> PrefabRegistry = new Dictionary<string, GameObject>();

    enum Link { None, Connecting, Master, Busy }   // the online link (Busy: a room operation is under way)
    static Link link;
    static bool offline;
    static readonly List<Action> pending = new List<Action>();
    static readonly Dictionary<int, object[]> instantiationData = new Dictionary<int, object[]>();
    static readonly Dictionary<int, int> lastViewId = new Dictionary<int, int>();
    static readonly List<GameObject> instantiated = new List<GameObject>();

    static PhotonNetwork() { EngineLoop.AfterUpdate += Deliver; EngineLoop.OnReset += Reset; }

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static List<FriendInfo> Friends { get; private set; }
    public static AuthenticationValues AuthValues { get; set; }
    public static string playerName { get { return player.name; } set { player.name = value; } }

    public static bool connected { get { return offline || link >= Link.Master; } }
    public static bool insideLobby { get { return link == Link.Master && room == null; } }
    public static bool inRoom { get { return room != null; } }
    public static bool isMasterClient { get { return offline || (room != null && room.masterClientId == player.ID); } }
    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : new[] { player }; } }
    public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

    /// <summary>Turning it on (not while connected online) is the offline "connection": OnConnectedToMaster follows.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && link != Link.None) { Debug.LogError("Can't start offline mode while connected."); return; }
            LeaveRoomNow();
            offline = value;
            if (value) Later(() => Send("OnConnectedToMaster"));
        }
    }

    /// <summary>Connects to the stand-in server and joins its lobby: OnJoinedLobby.</summary>
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        if (offline || link != Link.None) { Debug.LogWarning("ConnectToBestCloudServer: already connected or offline."); return false; }
        link = Link.Connecting;
        Later(() =>
        {
            if (link != Link.Connecting) return;
            player.userId = AuthValues != null && AuthValues.UserId != null ? AuthValues.UserId : Guid.NewGuid().ToString();
            link = Link.Master;
            Send("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>OnCreatedRoom and OnJoinedRoom, or OnPhotonCreateRoomFailed (name taken).</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (offline) return OfflineRoom(roomName, true);
        return RoomOperation((out short e) => StandInServer.Create(roomName, roomOptions, out e), "OnPhotonCreateRoomFailed", true);
    }

    /// <summary>OnJoinedRoom, or OnPhotonJoinRoomFailed (missing, closed or full room).</summary>
    public static bool JoinRoom(string roomName)
    {
        if (offline) return OfflineRoom(roomName, false);
        return RoomOperation((out short e) => StandInServer.Join(roomName, out e), "OnPhotonJoinRoomFailed", false);
    }

    /// <summary>OnJoinedRoom into an open, visible room with space, or OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom()
    {
        if (offline) return OfflineRoom(null, false);
        return RoomOperation((out short e) => StandInServer.JoinRandom(out e), "OnPhotonRandomJoinFailed", false);
    }

    static bool OfflineRoom(string roomName, bool created)
    {
        if (room != null) { Debug.LogError("Already in a room."); return false; }
        room = new Room { name = roomName ?? "offline room", masterClientId = 1 };
        player.ID = 1;
        Later(() => { if (created) Send("OnCreatedRoom"); Send("OnJoinedRoom"); });
        return true;
    }

    delegate Room ServerCall(out short error);

    static bool RoomOperation(ServerCall call, string failCallback, bool created)
    {
        if (link != Link.Master || room != null) { Debug.LogError("Room operations need a connection to the master server, outside a room."); return false; }
        link = Link.Busy;
        Later(() =>
        {
            if (link != Link.Busy) return;
            link = Link.Master;
            short error;
            Room joined = call(out error);
            if (joined == null) { Send(failCallback, (object)new object[] { error, StandInServer.Message(error) }); return; }
            player.ID = joined.absentPlayers + 1;
            if (joined.absentPlayers == 0) joined.masterClientId = player.ID;
            room = joined;
            if (created) Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves at once (the room's network objects are destroyed); OnLeftRoom follows, and online
    /// the return to the lobby (OnJoinedLobby).</summary>
    public static bool LeaveRoom()
    {
        if (room == null) return false;
        LeaveRoomNow();
        Later(() => { Send("OnLeftRoom"); if (link == Link.Master) Send("OnJoinedLobby"); });
        return true;
    }

    /// <summary>Leaves the room and the server (or offline mode) at once; OnDisconnectedFromPhoton follows.</summary>
    public static void Disconnect()
    {
        bool was = connected;
        LeaveRoomNow();
        offline = false;
        link = Link.None;
        if (was) Later(() => Send("OnDisconnectedFromPhoton"));
    }

    static void LeaveRoomNow()
    {
        if (room == null) return;
        if (!offline) StandInServer.Left(room);
        room = null;
        player.ID = -1;
        foreach (GameObject go in instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        instantiationData.Clear();
    }

    /// <summary>Asks the server about these user ids: Friends is filled, then OnUpdatedFriendList.
    /// Works only on the master server (connected online, outside a room).</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (link != Link.Master || room != null || friendsToFind == null) return false;
        string[] ids = (string[])friendsToFind.Clone();
        Later(() =>
        {
            var list = new List<FriendInfo>();
            foreach (string id in ids)
            {
                string inRoomName;
                bool online = StandInServer.OnlineUsers.TryGetValue(id, out inRoomName);
                list.Add(new FriendInfo { Name = id, IsOnline = online, Room = online && inRoomName != null ? inRoomName : "" });
            }
            Friends = list;
            Send("OnUpdatedFriendList");
        });
        return true;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties) { player.SetCustomProperties(customProperties); }

    /// <summary>A copy of the registered prefab, owned by the local player, with this data.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        return Spawn(prefabName, position, rotation, data, player.ID);
    }

    /// <summary>A copy of the registered prefab owned by the room; only the master client may make one.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient) { Debug.LogError("Only the master client can instantiate scene objects."); return null; }
        return Spawn(prefabName, position, rotation, data, 0);
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
    {
        GameObject prefab;
        if (room == null) { Debug.LogError("Instantiate " + prefabName + ": the client should be in a room."); return null; }
        if (prefabName == null || !PrefabRegistry.TryGetValue(prefabName, out prefab) || prefab == null)
        { Debug.LogError("Instantiate: no prefab named " + prefabName + " in PhotonNetwork.PrefabRegistry."); return null; }
        // The ids go on the prefab's views for the copy to take (its Awake may read them), then back.
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] kept = new int[views.Length * 2];
        for (int i = 0; i < views.Length; i++)
        {
            kept[2 * i] = views[i].viewID; kept[2 * i + 1] = views[i].ownerId;
            int n; lastViewId.TryGetValue(ownerId, out n); lastViewId[ownerId] = ++n;
            views[i].viewID = ownerId * 1000 + n;
            views[i].ownerId = ownerId;
            if (data != null) instantiationData[views[i].viewID] = data;
        }
        GameObject go;
        try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
        finally { for (int i = 0; i < views.Length; i++) { views[i].viewID = kept[2 * i]; views[i].ownerId = kept[2 * i + 1]; } }
        if (!go.activeSelf) go.SetActive(true);
        instantiated.Add(go);
        return go;
    }

    /// <summary>Removes a network object (any GameObject here) from the room.</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>Forgets rooms, players, friends, view ids, pending callbacks and offline/online state
    /// (PrefabRegistry stays). EngineLoop.Reset calls it.</summary>
    public static void Reset()
    {
        pending.Clear();
        instantiationData.Clear();
        lastViewId.Clear();
        instantiated.Clear();
        room = null;
        offline = false;
        link = Link.None;
        player = new PhotonPlayer();
        Friends = null;
        AuthValues = null;
        StandInServer.Reset();
    }

    internal static object[] InstantiationData(int viewID)
    {
        object[] data;
        return viewID != 0 && instantiationData.TryGetValue(viewID, out data) ? data : null;
    }

    internal static PhotonPlayer Player(int actorId) { return actorId != 0 && actorId == player.ID ? player : null; }

    static void Later(Action action) { pending.Add(action); }

    static void Send(string callback, params object[] args) { EngineLoop.Broadcast(callback, args); }

    static void Deliver()
    {
        if (pending.Count == 0) return;
        Action[] now = pending.ToArray();
        pending.Clear();
        foreach (Action action in now)
        {
            try { action(); }
            catch (Exception e) { EngineLoop.Errors.Add(e); Debug.LogException(e); }
        }
    }
}
