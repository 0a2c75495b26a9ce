/*
 * Sends custom Unity Analytics events at session end and at game over, and keeps running totals in
 * PlayerPrefs. StartTimer resets the timer that OnGameOver reports, stores under the location name
 * and adds to the total dungeon time. OnKillingMob keeps one kill counter per creature ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    private float timer;
    private bool timerActive;

    private void OnApplicationQuit()
    {
    }

    public void StartTimer()
    {
        timerActive = true;
        timer = 0;
    }

    void FixedUpdate()
    {
    }

    public void SendOnApplicationQuit()
    {
        // The stored session count is raised before the event is built, so the event reports the
        // new count. A missing key reads as 0, so the first session sends 1.
        PlayerPrefs.SetInt("SessionNumber", PlayerPrefs.GetInt("SessionNumber")+1);
       Analytics.CustomEvent("OnApplicationQuit", new Dictionary<string, object>
        {
            { "SessionTime", Time.time },
            { "SessionNumber", PlayerPrefs.GetInt("SessionNumber") }
        });
    }

    public void OnGameOver(string character, int floors, int clears, string locationName, int lvls, int gold, int gems)
    {
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            { "charaterClass", character },
            { "floors", floors },
            { "time", (int)timer },
            { "location", locationName },
            { "lvls", lvls },
            { "gold", gold },
            { "gems", gems}
        });
        // This key is overwritten with the latest run's time, while FullTimeInDungeon below
        // accumulates across runs.
        PlayerPrefs.SetInt(locationName, (int)timer);
        PlayerPrefs.SetInt("FullTimeInDungeon", PlayerPrefs.GetInt("FullTimeInDungeon") + (int)timer);
        timerActive = false; 
    }

    public void OnKillingMob(Creature creature)
    {
        PlayerPrefs.SetInt(creature.creatureID, PlayerPrefs.GetInt(creature.creatureID)+1);
    }
}
