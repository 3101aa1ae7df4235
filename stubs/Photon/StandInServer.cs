// Stand-in for the Photon cloud (no network here): an in-process server whose rooms hold only the
// local player. PUN's namespace Photon is otherwise left empty, because src's `using Photon;` (Map.cs)
// must not bring a second MonoBehaviour into scope.
using System;
using System.Collections.Generic;

namespace Photon
{
    public static class StandInServer
    {
        // Photon's operation error codes used here.
        internal const short GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764,
            NoRandomMatchFound = 32760, GameDoesNotExist = 32758;

        static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        /// <summary>Users FindFriends reports online: user id → the room they are in ("" for none).
        /// Only a test's own call fills it; everyone else is offline.</summary>
        public static readonly Dictionary<string, string> OnlineUsers = new Dictionary<string, string>();

        /// <summary>A test's own call: a room held by playerCount players that are not simulated here
        /// (one of them is its master client).</summary>
        public static Room AddRoom(string name, int maxPlayers, int playerCount, bool visible = true, bool open = true)
        {
            var room = new Room { name = name, maxPlayers = maxPlayers, visible = visible, open = open, absentPlayers = playerCount };
            rooms[name] = room;
            return room;
        }

        internal static Room Create(string name, RoomOptions options, out short error)
        {
            if (name == null) name = Guid.NewGuid().ToString();
            error = rooms.ContainsKey(name) ? GameIdAlreadyExists : (short)0;
            if (error != 0) return null;
            options = options ?? new RoomOptions();
            var room = new Room { name = name, visible = options.isVisible, open = options.isOpen, maxPlayers = options.maxPlayers };
            rooms[name] = room;
            return room;
        }

        internal static Room Join(string name, out short error)
        {
            Room room;
            rooms.TryGetValue(name ?? "", out room);
            error = room == null ? GameDoesNotExist : !room.open ? GameClosed : Full(room) ? GameFull : (short)0;
            return error == 0 ? room : null;
        }

        internal static Room JoinRandom(out short error)
        {
            foreach (Room room in rooms.Values)
                if (room.open && room.visible && !Full(room)) { error = 0; return room; }
            error = NoRandomMatchFound;
            return null;
        }

        static bool Full(Room room) { return room.maxPlayers > 0 && room.playerCount >= room.maxPlayers; }

        /// <summary>The local player left: a room nobody is in any more is gone.</summary>
        internal static void Left(Room room) { if (room.absentPlayers == 0) rooms.Remove(room.name); }

        internal static string Message(short error)
        {
            switch (error)
            {
                case GameIdAlreadyExists: return "A game with that name already exists.";
                case GameFull: return "Game full";
                case GameClosed: return "Game closed";
                case NoRandomMatchFound: return "No match found";
                default: return "Game does not exist";
            }
        }

        internal static void Reset() { rooms.Clear(); OnlineUsers.Clear(); }
    }
}
