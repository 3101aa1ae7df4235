// Stand-in for Photon PUN classic's small types (PUN is not available here): PhotonTargets, PunRPC,
// PhotonPlayer, RoomInfo/Room, RoomOptions, TypedLobby, FriendInfo, AuthenticationValues.
using System;
using ExitGames.Client.Photon;

/// <summary>Who an RPC is for.</summary>
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>A player in the room. Only the local player exists here; its ID is -1 outside a room.</summary>
public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
    public string name { get; set; } = "";
    public string userId { get; internal set; }
    public bool isLocal { get { return this == PhotonNetwork.player; } }
    public bool isMasterClient { get { return isLocal && PhotonNetwork.isMasterClient; } }
    public object TagObject { get; set; }
    public Hashtable customProperties { get; } = new Hashtable();

    /// <summary>Merges the entries into customProperties (a null value removes its key); in a room, the
    /// room's players are told (OnPhotonPlayerPropertiesChanged with this player and the entries).</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        foreach (var entry in propertiesToSet)
        {
            if (entry.Value == null) customProperties.Remove(entry.Key);
            else customProperties[entry.Key] = entry.Value;
        }
        if (PhotonNetwork.inRoom) UnityEngine.EngineLoop.Broadcast("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { this, propertiesToSet } });
    }

    public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

/// <summary>A room as the server lists it.</summary>
public class RoomInfo
{
    public string name { get; internal set; }
    public bool visible { get; set; } = true;
    public bool open { get; set; } = true;
    /// <summary>0 means no limit.</summary>
    public int maxPlayers { get; set; }
    public int playerCount { get { return absentPlayers + (PhotonNetwork.room == this ? 1 : 0); } }

    /// <summary>Players of a test-made room that are not simulated here (Photon.StandInServer.AddRoom).</summary>
    internal int absentPlayers;
    /// <summary>Actor number of the master client; 0 when it is one of the absent players.</summary>
    internal int masterClientId;
}

/// <summary>The room the local player is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    /// <summary>0 means no limit.</summary>
    public byte maxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>One answer of PhotonNetwork.FindFriends.</summary>
public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    /// <summary>The room the friend is in, or "" when in none.</summary>
    public string Room { get; internal set; } = "";
}

/// <summary>What the client authenticates with; the user id becomes PhotonPlayer.userId.</summary>
public class AuthenticationValues
{
    public string UserId { get; set; }
    public AuthenticationValues(string userId) { UserId = userId; }
}
