/*
 * Empty class with only a parameterless constructor, importing the Google Play Games namespaces.
 */
using UnityEngine;
// GPGS
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;

public class GPG_CloudSaveSystem
{
    public GPG_CloudSaveSystem()
    {
    }
}
