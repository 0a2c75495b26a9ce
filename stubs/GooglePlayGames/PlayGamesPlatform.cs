// Stands in for Google Play Games: the local player of UnityEngine.Social, events counted in memory, saved games as files.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : UnityEngine.SocialPlatforms.Local
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        /// <summary>
        /// The configuration is dropped here; the real platform keeps it for the client it creates.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public IEventsClient Events { get; } = new LocalEvents();
        public ISavedGameClient SavedGame { get; } = new LocalSavedGames();
    }

    public class LocalEvents : IEventsClient
    {
        public readonly Dictionary<string, ulong> Counts = new Dictionary<string, ulong>();
        public void IncrementEvent(string eventId, uint stepsToIncrement) { Counts[eventId] = Counts.GetValueOrDefault(eventId) + stepsToIncrement; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork = 1, ReadNetworkOnly = 2 }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Nothing is recorded here; the real builder turns on saved games in the configuration
            /// it builds.
            /// </summary>
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient { void IncrementEvent(string eventId, uint stepsToIncrement); }
}
