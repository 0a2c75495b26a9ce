/*
 * Builds random quests and advances quest progress. GenerateQuest draws a type, a target and a
 * required count, scales the count by day and sets a gem reward. It saves both count and reward in
 * PlayerPrefs under the quest ID. GetRadiantQuestsList rebuilds quests from the IDs in
 * "radiantToday" using those keys. SendCondition advances every unfinished main and radiant quest
 * whose type and target match, announces completions, grants XP for radiant ones and refreshes the
 * followed-quest UI.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

public class QuestManager : MonoBehaviour {
    [Header("Data")]
    public List<Mob> mobsNames;
    public List<Mob.MobClassess> mobClasses;
    public List<Item> itemsArray;
    public List<Locations> locationsArray;

    /// <summary>
    /// QUI is static, so every QuestManager shares it. SendCondition looks it up again when it is
    /// missing.
    /// </summary>
    static QuestManagerUI QUI;

    [Header("Audio")]
    public AudioClip QuestDoneSound;

    private QuestList QL;
    private GameManager GM;
    private Character Char;
    [Range(0.05f, 0.95f)]
    public float mobsName_mobClassesCHANCE = 0.5f;

    /// <summary>
    /// These are pools of required counts, and a count is a uniform pick from one array, so
    /// repeated values weigh more. Tier 3 arrays hold the smallest counts and are used for elite
    /// mobs, later locations and pricier items.
    /// </summary>
    private int[] countsEnumKills1 = new int[] { 3, 5, 5, 5, 5, 7, 7, 7, 7, 8, 8, 8, 10, 10, 12, 12, 12, 15, 15, 20 };
    private int[] countsEnumKills2 = new int[] { 2, 2, 3, 3, 3, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 8, 8, 10, 12 };
    private int[] countsEnumKills3 = new int[] { 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 5 };

    private int[] countsEnumItems1 = new int[] { 3, 3, 4, 4, 5, 5, 5, 5 };
    private int[] countsEnumItems2 = new int[] { 2, 2, 3, 3, 3, 3, 4, 4, 4 };
    private int[] countsEnumItems3 = new int[] { 1, 1, 1, 2, 2, 2, 2, 2, 3, 3 };

    private int[] countsEnumFloor1 = new int[] { 4, 4, 5, 5, 5, 6, 6, 6, 6, 7, 7, 7, 8, 8, 10, 12 };
    private int[] countsEnumFloor2 = new int[] { 3, 3, 3, 4, 4, 5, 5, 5, 6, 6, 6, 7, 8 };
    private int[] countsEnumFloor3 = new int[] { 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 6, 6 };

    void Awake()
    {
        QL = FindObjectOfType<QuestList>();
        QUI = FindObjectOfType<QuestManagerUI>();
        GM = FindObjectOfType<GameManager>();
        Char = FindObjectOfType<Character>();
    }

    public Quest GenerateQuest(int day)
    {
        Quest quest = ScriptableObject.CreateInstance<Quest>();

        float typeRand = UnityEngine.Random.value;
        int indexInList = 0;
        quest.rewardStr = "gems";
        float coef;
        int genCount = 0;
        float dayCoef = 1;

        // Days 0 to 8 step from 0.5 to 2.5 by 0.25. Day 9 and later, and any negative day, use 3.
        switch (day)
        {
            case 0: dayCoef = 0.5f; break;
            case 1: dayCoef = 0.75f; break;
            case 2: dayCoef = 1; break;
            case 3: dayCoef = 1.25f; break;
            case 4: dayCoef = 1.5f; break;
            case 5: dayCoef = 1.75f; break;
            case 6: dayCoef = 2; break;
            case 7: dayCoef = 2.25f; break;
            case 8: dayCoef = 2.5f; break;
            default: dayCoef = 3; break;
        }

        // typeRand is drawn once, before the loop: below 0.55 gives a kill quest, below 0.75 a
        // floor quest, and otherwise an item quest. Retries redraw only the target and count
        // within that type.
        do
        {
            if (typeRand < 0.55f)
            {
                if (UnityEngine.Random.value < mobsName_mobClassesCHANCE)
                { 
                    indexInList = UnityEngine.Random.Range(0, mobsNames.Count);
                    quest.QType = QuestTypes.KILLING_MONSTERS;
                    quest.conditionString = mobsNames[indexInList].creatureID;
                }
                else
                {
                    indexInList = UnityEngine.Random.Range(0, mobClasses.Count);
                    quest.QType = QuestTypes.KILLING_MONSTERS_CLASS;
                    quest.conditionString = mobClasses[indexInList].ToString();
                }

                // A named mob's rank and level set the tier; any mob of a class counts, so class
                // quests take tier 1.
                if (quest.QType == QuestTypes.KILLING_MONSTERS && mobsNames[indexInList].mobPriority == Mob.MobPriority.elite)
                    quest.conditionValue = (countsEnumKills3[UnityEngine.Random.Range(0, countsEnumKills3.Length)]);
                else if (quest.QType == QuestTypes.KILLING_MONSTERS && mobsNames[indexInList].normalLvl >= 10)
                    quest.conditionValue = (countsEnumKills2[UnityEngine.Random.Range(0, countsEnumKills2.Length)]);
                else
                    quest.conditionValue = (countsEnumKills1[UnityEngine.Random.Range(0, countsEnumKills1.Length)]);

                // For example, a count of 7 on day 3 gives floor(7 × 1.25) = 8. The raw reward is
                // then 8 times 2 or 3, since the integer Range excludes its maximum.
                quest.conditionValue = Mathf.FloorToInt(quest.conditionValue * dayCoef);
                coef = quest.conditionValue * UnityEngine.Random.Range(2, 4);

            }
            else if (typeRand < 0.75f)
            {
                indexInList = UnityEngine.Random.Range(0, locationsArray.Count);
                quest.QType = QuestTypes.MOVE_TO_FLOOR;
                quest.conditionString = locationsArray[indexInList].ToString();
                // Tiers follow the location enum's numeric order: values 0 to 4, 5 to 9, and 10
                // and up.
                if ((int)locationsArray[indexInList] < 5)
                    quest.conditionValue = (countsEnumFloor1[UnityEngine.Random.Range(0, countsEnumFloor1.Length)]);
                else if ((int)locationsArray[indexInList] < 10)
                    quest.conditionValue = (countsEnumFloor2[UnityEngine.Random.Range(0, countsEnumFloor2.Length)]);
                else
                    quest.conditionValue = (countsEnumFloor3[UnityEngine.Random.Range(0, countsEnumFloor3.Length)]);

                quest.conditionValue = Mathf.FloorToInt(quest.conditionValue * dayCoef);
                coef = quest.conditionValue * UnityEngine.Random.Range(2, 5);
            }
            else
            {
                indexInList = UnityEngine.Random.Range(0, itemsArray.Count);
                quest.QType = QuestTypes.FIND_ITEM;
                quest.conditionString = itemsArray[indexInList].Name;
                if (itemsArray[indexInList].PriceNormal < 200)
                    quest.conditionValue = (countsEnumItems1[UnityEngine.Random.Range(0, countsEnumItems1.Length)]);
                else if (itemsArray[indexInList].PriceNormal < 500)
                    quest.conditionValue = (countsEnumItems2[UnityEngine.Random.Range(0, countsEnumItems2.Length)]);
                else
                    quest.conditionValue = (countsEnumItems3[UnityEngine.Random.Range(0, countsEnumItems3.Length)]);

                quest.conditionValue = Mathf.FloorToInt(quest.conditionValue * dayCoef);
                coef = quest.conditionValue * UnityEngine.Random.Range(3, 5);
            }
            // The ID has the form "<type number>~<target>", which GetRadiantQuestsList splits
            // apart. It also keys the saved count and, with "_reward" added, the reward.
            quest.questID = ((int)quest.QType) + "~" + quest.conditionString;
            genCount++;
            // A draw is accepted only when no positive count is saved for its ID. A named mob must
            // also have a nonzero kill counter, as kept by OnKillingMob, and a floor quest needs a
            // nonzero "<location>Endless" key. Otherwise the draw is retried.
            if (PlayerPrefs.GetInt(quest.questID) <= 0)
            {
                if (quest.QType == QuestTypes.KILLING_MONSTERS && PlayerPrefs.GetInt(mobsNames[indexInList].creatureID) == 0)
                { }
                else if(quest.QType == QuestTypes.MOVE_TO_FLOOR && PlayerPrefs.GetInt(locationsArray[indexInList].ToString()+"Endless") == 0)
                {

                }
                else
                    break;
            }
        } while (genCount < 125);

        // After 125 rejected draws the last one is used anyway. The reward rounds down to a
        // multiple of 2.5, then up to a whole number, and is clamped to 5 through 50. A raw 27
        // gives 25; a raw 13 gives 12.5, then 13.
        coef /= 1f;
        coef = Mathf.FloorToInt(coef / 2.5f);
        coef *= 2.5f;
        coef = Mathf.Ceil(coef);
        quest.rewardValue = (int)Mathf.Clamp(coef, 5, 50);
        if (PlayerPrefs.GetInt("Ultimate") == 1)
        {
            // Ultimate multiplies the reward by 1.5 and rounds up, so 25 becomes 38 and the cap of
            // 50 becomes 75.
            quest.rewardValue = Mathf.CeilToInt(quest.rewardValue * 1.5f);
        }

        quest.InitBaseDescr();
        // A positive saved count also makes later draws skip this ID.
        PlayerPrefs.SetInt(quest.questID, quest.conditionValue);
        PlayerPrefs.SetInt(quest.questID+"_reward", quest.rewardValue);
        return quest;
    }

    public List<Quest> GetRadiantQuestsList()
    {
        List<Quest> questLs = new List<Quest>();
        // The string holds IDs joined by '*'. Empty pieces, such as after a trailing '*', are
        // skipped.
        string questString = PlayerPrefs.GetString("radiantToday");
        if (questString != string.Empty)
        {
            string[] quests = questString.Split('*');
            foreach (string quest in quests)
            {
                if (quest != string.Empty)
                {
                    string[] questParams = quest.Split('~');
                    Quest tempQuest = ScriptableObject.CreateInstance<Quest>();
                    tempQuest.questID = quest;
                    // int.Parse throws on a non-numeric type part, and a piece without '~' makes
                    // questParams[1] throw.
                    tempQuest.QType = (QuestTypes)int.Parse(questParams[0]);
                    tempQuest.conditionString = questParams[1];
                    // A missing key reads as 0.
                    tempQuest.conditionValue = PlayerPrefs.GetInt(quest);

                    tempQuest.rewardStr = "gems";
                    tempQuest.rewardValue = PlayerPrefs.GetInt(quest+"_reward");
                    tempQuest.daily = true;

                    tempQuest.InitBaseDescr();
                    questLs.Add(tempQuest);
                }
            }
        }
        return questLs;
    }

    public void SendMainQuest(int index)
    {
        // A missing "questMainIndex" reads as 0, so index 0 is never added here.
        if(index>PlayerPrefs.GetInt("questMainIndex"))
            QL.AddQuest(QL.questsMainList[index]);
    }

    public void SendCondition(QuestTypes type, string value, int valueINT=0)
    {
        if (!Char)
            Char = FindObjectOfType<Character>();

        if (QL.questsMain.Count > 0)
        {
            foreach (Quest quest in QL.questsMain)
            {
                // A match needs the exact type and target string. Finished quests are skipped, so
                // none is announced twice.
                if (quest.QType == type && quest.conditionString == value && !quest.IsReady)
                {
                    // A nonzero valueINT is passed to SetValue. The default 0 means one step
                    // through PlusOne.
                    if (valueINT != 0) quest.SetValue(valueINT);
                    else quest.PlusOne();

                    if (quest.IsReady)
                        GM.ShowMessage(LanguageManager.Instance.GetTextValue("quest") + " "+'"'+ LanguageManager.Instance.GetTextValue("questType_" + quest.QType.ToString())+'"'+ " " + LanguageManager.Instance.GetTextValue("questReady"), QuestDoneSound);
                }
            }
        }

        if (QL.questsRadiant.Count > 0)
        {
            foreach (Quest quest in QL.questsRadiant)
            {
                if (quest.QType == type && quest.conditionString == value && !quest.IsReady)
                {
                    if (valueINT != 0) quest.SetValue(valueINT);
                    else quest.PlusOne();

                    if (quest.IsReady)
                    {
                        GM.ShowMessage(LanguageManager.Instance.GetTextValue("quest") +" "+ '"' + LanguageManager.Instance.GetTextValue("questType_" + quest.QType.ToString())+'"'+ " " + LanguageManager.Instance.GetTextValue("questReady"), QuestDoneSound);
                        print("Daily Quest Reward: " + quest.rewardValue);
                        // The XP is ten times the gem reward, so 25 gems give 250 XP.
                        Char.AddXP(quest.rewardValue * 10);
                        if (quest.daily)
                        {
                            PlayerPrefs.SetInt("todayCompleted", PlayerPrefs.GetInt("todayCompleted") + 1);
                            // Only the second completed daily quest records the day of year and
                            // increments "consecutive". A third completion changes neither.
                            if (PlayerPrefs.GetInt("todayCompleted") == 2)
                            {
                                PlayerPrefs.SetInt("radiantQuest_DAY_COMPLETED", System.DateTime.Now.DayOfYear);
                                PlayerPrefs.SetInt("consecutive", PlayerPrefs.GetInt("consecutive") + 1);
                            }
                        }
                    }
                }
            }
        }

        if (!QUI)
            QUI = FindObjectOfType<QuestManagerUI>();
        QUI.UpdateFollowedQuests();
    }
}
