// Stand-in for Google Play Games services (GooglePlayGames; the service is not available here).
// Sign-in is UnityEngine.Social's. Saved games are files "gpg_<name>.sav" under
// Application.persistentDataPath (the played time beside it, in "gpg_<name>.sav.time"); every request
// succeeds and calls back at once.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        PlayGamesPlatform() { UnityEngine.EngineLoop.OnReset += () => { Configuration = default; LastLeaderboardShown = null; }; }

        public PlayGamesClientConfiguration Configuration { get; private set; }
        public ISavedGameClient SavedGame { get; } = new LocalSavedGames();
        /// <summary>The last leaderboard shown (for tests); null if none.</summary>
        public string LastLeaderboardShown { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance.Configuration = configuration;
        /// <summary>
        /// Returns the instance only; the real Activate also makes Play Games the platform behind
        /// Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() => Instance;
        /// <summary>
        /// Only records the id; the real call opens the Play Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) => LastLeaderboardShown = leaderboardId;
    }

    class LocalSavedGames : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata { public string Filename; public TimeSpan TotalTimePlayed { get; set; } }

        static string PathOf(ISavedGameMetadata meta)
        {
            string name = ((Metadata)meta).Filename;
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return Path.Combine(UnityEngine.Application.persistentDataPath, "gpg_" + name + ".sav");
        }

        /// <summary>
        /// The data source and conflict strategy are ignored and the status is always Success,
        /// whereas the real client reads from the cache or the network and resolves conflicts by
        /// the strategy.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var meta = new Metadata { Filename = filename };
            string timePath = PathOf(meta) + ".time";
            if (File.Exists(timePath)) meta.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(File.ReadAllText(timePath)));
            callback(SavedGameRequestStatus.Success, meta);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = PathOf(metadata);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, updatedBinaryData ?? new byte[0]);
            // The description in the update is not stored, and only the played time is kept,
            // unlike the real snapshot metadata.
            if (updateForMetadata.PlayedTime.HasValue) File.WriteAllText(path + ".time", updateForMetadata.PlayedTime.Value.Ticks.ToString());
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public struct PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public interface ISavedGameMetadata { TimeSpan TotalTimePlayed { get; } }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public string Description { get; private set; }
        public TimeSpan? PlayedTime { get; private set; }

        public struct Builder
        {
            string description;
            TimeSpan? playedTime;
            public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate { Description = description, PlayedTime = playedTime };
        }
    }
}
