// Stands in for Google Play Games' saved games: each save is a file under Application.persistentDataPath/SavedGames; callbacks run at once.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    /// <summary>
    /// This update carries only a description, while the real one can also set played time and a
    /// cover image.
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }

        public struct Builder
        {
            string description;
            public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { IsDescriptionUpdated = description != null, UpdatedDescription = description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class LocalSavedGames : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public DateTime LastModifiedTimestamp { get { return File.GetLastWriteTime(Path(Filename)); } }
        }

        static string Path(string filename) { return System.IO.Path.Combine(Application.persistentDataPath, "SavedGames", filename); }

        /// <summary>
        /// The data source and the strategy are ignored and no conflict ever arises, while the real
        /// client resolves conflicts with the given strategy.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated) callback(SavedGameRequestStatus.AuthenticationError, null);
            else if (string.IsNullOrEmpty(filename)) callback(SavedGameRequestStatus.BadInputError, null);
            else callback(SavedGameRequestStatus.Success, new Metadata { IsOpen = true, Filename = filename, Description = "" });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (metadata == null || !metadata.IsOpen) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
            string path = Path(metadata.Filename);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (metadata == null || !metadata.IsOpen || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            string path = Path(metadata.Filename);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllBytes(path, updatedBinaryData);
            ((Metadata)metadata).IsOpen = false;
            // The new description lives only in the returned metadata and is not stored with the
            // file, so a later open reports it empty, while the real service keeps it.
            callback(SavedGameRequestStatus.Success, new Metadata
            {
                Filename = metadata.Filename,
                Description = updateForMetadata.IsDescriptionUpdated ? updateForMetadata.UpdatedDescription : metadata.Description,
                TotalTimePlayed = metadata.TotalTimePlayed
            });
        }
    }
}
