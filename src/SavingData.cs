/*
 * Collect builds a SavingDataClass from the PlayerPrefs keys that exist. Apply writes such a
 * snapshot back key by key and saves the prefs. CreateSave and LoadData pass the snapshot through
 * a JSON file. SaveDataCloud, GetDATA_Cloud and LoadDataCloud pass it through the single Play
 * Games saved game named by cloudName, which OpenCloud opens. The cloud methods return before the
 * platform answers, so callers poll saveComplete or isCloudDataLoaded. The key list is rebuilt on
 * each Collect from the fixed arrays, the Locations enum, skillIDs, the item database and today's
 * quests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// The "Save" asset. It snapshots the progress prefs into a file under persistentDataPath and into
/// a Play Games saved game, and writes a snapshot back. PlayerPrefs can't be listed, so the keys
/// are named here; settings and the state of the current run are not saved.
/// </summary>
public class SavingData : ScriptableObject
{
    /// <summary>
    /// The ids of the Skill buttons, saved as "skill_" + id.
    /// </summary>
    public string[] skillIDs = new string[0];
    /// <summary>
    /// Cleared at the start of SaveDataCloud and set only by the commit callback, so it stays false
    /// when opening or committing fails.
    /// </summary>
    public bool saveComplete;
    /// <summary>
    /// Cleared by ReadCloud and set only after a non-empty cloud save has been parsed.
    /// </summary>
    public bool isCloudDataLoaded;

    const string fileName = "save.json";
    const string cloudName = "progress";

    /// <summary>
    /// A listed key that is absent from PlayerPrefs is skipped rather than saved as 0.
    /// </summary>
    static readonly string[] intKeys = {
        "money", "gems", "maxRaids", "maxDeep", "CurLocation", "curChar", "FirstBuild", "FirstMoneyTime",
        "tutorial", "tutorialCheck", "tutorialComplete", "helloWorld", "CheckUltimate", "CheckUltimateBonus",
        "invite", "rate", "ads", "altarOfLight", "GhostBoss", "SlimeBoss", "questMainIndex", "radiantQuest_DAY",
        "radiantQuest_DAY_COMPLETED", "consecutive", "todayCompleted", "dailyXP", "dailyXP_day", "dailyXP_month",
        "dailyXP_today", "year", "month", "day", "hour", "NewHead", "NewBody", "NewUsable", "LvlUp",
        "KilledMonsters", "KilledMonsters1", "KilledMonsters2", "KilledMonsters3", "KilledMonsters4",
        "MoneyFullTime", "FullTimeInDungeon", "crystallsCounter", "firstBlood", "giantHunter", "giantHunter2",
        "godslayer", "godslayer2", "monsterHunter", "monsterHunter2", "undeadKiller", "undeadKiller2",
        "iron1", "iron2", "iron3", "achievement_archmage", "achievement_big_pockets",
        "achievement_devourer_of_hearts", "achievement_devourer_of_souls", "achievement_devourer_of_worlds",
        "achievement_elite_archer", "achievement_legendary_warrior" };
    static readonly string[] floatKeys = { "professional", "justForLuls", "springClear" };
    static readonly string[] stringKeys = { "radiantToday", "questInList0", "questInList1", "questInList2" };
    /// <summary>
    /// Each name becomes the int key "bld_" + name.
    /// </summary>
    static readonly string[] buildings = { "base", "war", "arch", "wzrd", "hunt", "bers", "boat", "crit", "fght", "hsptl", "map", "pockets", "shop", "trader" };

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, fileName); }
    }

    /// <summary>
    /// The local save, or null when there is none.
    /// </summary>
    public static SavingDataClass GetDATA
    {
        // Every read parses the file again, so each caller gets its own object.
        get { return File.Exists(FilePath) ? JsonUtility.FromJson<SavingDataClass>(File.ReadAllText(FilePath)) : null; }
    }

    public void CreateSave()
    {
        // Replaces any earlier file whole with a fresh snapshot.
        File.WriteAllText(FilePath, JsonUtility.ToJson(Collect()));
    }

    public void LoadData()
    {
        SavingDataClass data = GetDATA;
        // Without a file nothing changes.
        if (data != null)
            Apply(data);
    }

    /// <summary>
    /// saveComplete turns true when the cloud has taken the save.
    /// </summary>
    public void SaveDataCloud()
    {
        saveComplete = false;
        // The snapshot is taken before the cloud opens, so prefs changed while the request runs
        // are not in this save.
        byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(Collect()));
        OpenCloud((status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
                return;
            // The saved game's description is the local time of the commit.
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription(DateTime.Now.ToString()).Build();
            PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, update, bytes, (commitStatus, meta) => saveComplete = commitStatus == SavedGameRequestStatus.Success);
        });
    }

    /// <summary>
    /// Returns at once a holder that is filled, and isCloudDataLoaded set, when the cloud save has
    /// been read. Without a cloud save both stay as they are.
    /// </summary>
    public SavingDataClass GetDATA_Cloud()
    {
        SavingDataClass data = new SavingDataClass();
        ReadCloud(data, false);
        // Until isCloudDataLoaded turns true, the holder still has empty lists and zero dates.
        return data;
    }

    /// <summary>
    /// Reads the cloud save and, with toPrefs, writes it into PlayerPrefs before isCloudDataLoaded
    /// turns true.
    /// </summary>
    public void LoadDataCloud(bool toPrefs)
    {
        ReadCloud(new SavingDataClass(), toPrefs);
    }

    void ReadCloud(SavingDataClass data, bool toPrefs)
    {
        isCloudDataLoaded = false;
        OpenCloud((status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
                return;
            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, (readStatus, bytes) =>
            {
                // An absent or empty cloud save ends here with isCloudDataLoaded still false.
                if (readStatus != SavedGameRequestStatus.Success || bytes == null || bytes.Length == 0)
                    return;
                SavingDataClass read = JsonUtility.FromJson<SavingDataClass>(Encoding.UTF8.GetString(bytes));
                // Fields are copied into the existing holder instead of replacing it, because
                // GetDATA_Cloud has already handed that reference to its caller.
                data.date_day = read.date_day;
                data.date_month = read.date_month;
                data.date_year = read.date_year;
                data.date_hour = read.date_hour;
                data.date_minute = read.date_minute;
                data.guildLvl = read.guildLvl;
                data.intKeys = read.intKeys;
                data.intValues = read.intValues;
                data.floatKeys = read.floatKeys;
                data.floatValues = read.floatValues;
                data.stringKeys = read.stringKeys;
                data.stringValues = read.stringValues;
                // Apply runs before the flag is set, so a caller polling isCloudDataLoaded finds
                // the prefs already updated.
                if (toPrefs)
                    Apply(data);
                isCloudDataLoaded = true;
            });
        });
    }

    void OpenCloud(Action<SavedGameRequestStatus, ISavedGameMetadata> opened)
    {
        // A conflict between devices keeps the copy with the longest playtime; ReadCacheOrNetwork
        // may serve a cached copy instead of fetching.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(cloudName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, opened);
    }

    SavingDataClass Collect()
    {
        SavingDataClass data = new SavingDataClass();
        DateTime now = DateTime.Now;
        data.date_day = now.Day;
        data.date_month = now.Month;
        data.date_year = now.Year;
        data.date_hour = now.Hour;
        data.date_minute = now.Minute;
        // "bld_base" is also saved among the int keys; guildLvl repeats it as a separate field.
        data.guildLvl = PlayerPrefs.GetInt("bld_base");
        // The HashSet drops repeats, for example a mob id equal to an item name, so each key is
        // stored once; key and value are added together, so the two lists stay aligned.
        foreach (string key in new HashSet<string>(IntKeys()))
            if (PlayerPrefs.HasKey(key))
            {
                data.intKeys.Add(key);
                data.intValues.Add(PlayerPrefs.GetInt(key));
            }
        foreach (string key in floatKeys)
            if (PlayerPrefs.HasKey(key))
            {
                data.floatKeys.Add(key);
                data.floatValues.Add(PlayerPrefs.GetFloat(key));
            }
        foreach (string key in stringKeys)
            if (PlayerPrefs.HasKey(key))
            {
                data.stringKeys.Add(key);
                data.stringValues.Add(PlayerPrefs.GetString(key));
            }
        return data;
    }

    /// <summary>
    /// The int keys: the fixed ones, buildings, locations and their Endless records, per-class
    /// points and skill choices, skill levels, owned items (ItemsDB), kill counts of the quest
    /// mobs, and today's quests.
    /// </summary>
    List<string> IntKeys()
    {
        List<string> keys = new List<string>(intKeys);
        foreach (string b in buildings)
            keys.Add("bld_" + b);
        foreach (string l in Enum.GetNames(typeof(Locations)))
        {
            keys.Add(l);
            keys.Add(l + "Endless");
        }
        // Class indices 0 to 4 give seven keys each, 35 in all.
        for (int c = 0; c < 5; c++)
            keys.AddRange(new string[] { "curPoints" + c, "curPrice" + c, "curSkill" + c + "_spd", "curSkill" + c + "_str", "curSkill" + c + "_spc", "NewWeapon" + c, "NewShield" + c });
        foreach (string s in skillIDs)
            keys.Add("skill_" + s);
        // Needs a Resources prefab named ItemsDB with an ItemsDataBase component; it is loaded
        // again on every Collect.
        ItemsDataBase db = (Resources.Load("ItemsDB") as GameObject).GetComponent<ItemsDataBase>();
        foreach (Item[] items in new Item[][] { db.usableItems, db.passiveItems, db.equipmentHead, db.equipmentBody,
            db.equipmentWeapon_WARRIOR, db.equipmentSecondWeapon_WARRIOR, db.equipmentWeapon_ARCHER, db.equipmentSecondWeapon_ARCHER,
            db.equipmentWeapon_WIZARD, db.equipmentSecondWeapon_WIZARD, db.equipmentWeapon_HUNTER, db.equipmentSecondWeapon_HUNTER,
            db.equipmentWeapon_BERSERKER, db.defaultItems })
            foreach (Item item in items)
                keys.Add(item.Name);
        // Mob kill counts are only included when a QuestManager exists in the loaded scene.
        if (FindObjectOfType<QuestManager>())
            foreach (Mob mob in FindObjectOfType<QuestManager>().mobsNames)
                keys.Add(mob.creatureID);
        // radiantToday holds quest ids joined by '*'; "q1*q2*" yields q1 and q2, each with its
        // "_reward" and "_value" keys, and the empty last part is skipped.
        foreach (string q in PlayerPrefs.GetString("radiantToday").Split('*'))
            if (q != string.Empty)
                keys.AddRange(new string[] { q, q + "_reward", q + "_value" });
        return keys;
    }

    void Apply(SavingDataClass data)
    {
        // Each key list must be as long as its value list, as Collect makes them. Apply only sets
        // values, so keys missing from the snapshot keep their current values.
        for (int i = 0; i < data.intKeys.Count; i++)
            PlayerPrefs.SetInt(data.intKeys[i], data.intValues[i]);
        for (int i = 0; i < data.floatKeys.Count; i++)
            PlayerPrefs.SetFloat(data.floatKeys[i], data.floatValues[i]);
        for (int i = 0; i < data.stringKeys.Count; i++)
            PlayerPrefs.SetString(data.stringKeys[i], data.stringValues[i]);
        // Writes the prefs to storage at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
