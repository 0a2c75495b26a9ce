/*
 * Drives one node of a building upgrade tree shown as a UI button. Awake fills the prices of auto
 * buildings, finds the BaseManager and reads the level from PlayerPrefs key "bld_" plus nameID.
 * LoadBuilding then draws one of three states: built, available because the parent is built, or
 * hidden. UpBuilding raises the level, redraws and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;


[System.Serializable]
public class Building : MonoBehaviour {

    public string nameID;
    public int lvl;
    public Sprite icon;
    public GameObject[] corridor;
    public UpdTypes updType;
    public Building Parent;
    public Image iconImage;
    public bool FirstByGems;

    public enum UpdTypes { auto, manual, character };

    BaseManager BM;


    [System.Serializable]
    public class BuildingLvl
    {
        public int price;
        public int gems;
    }

    public BuildingLvl[] levels = new BuildingLvl[1];

    void Awake() {

        // The loop writes indices 0 to 99, so an auto building needs at least 100 non-null entries
        // in levels. Price is 500 + 300 × i, so index 2 costs 1100.
        if (updType == UpdTypes.auto)
            for (int i = 0; i < 100; i++) {
                levels[i].price = 500 + i * 300;
            }

        BM=FindObjectOfType<BaseManager>(); 
        // The level is read before LoadBuilding runs, and LoadBuilding needs it to choose a state.
        LoadBuildingPrefs();
    }

    public void LoadBuilding()
    {
        // Draws the icon first with the tint matching the current level. The hidden state below
        // replaces it with a transparent image.
        CreateChildImage(transform, icon);
        GetComponentInChildren<Text>().text = string.Empty;

        if (!BM)
            BM = FindObjectOfType<BaseManager>();

        // A built node shows corridors, the opened sprite and its level number. The text was
        // cleared above, so other states show no number.
        if (lvl > 0)
        {
            for (int i = 0; i < corridor.Length; i++)
            {
                corridor[i].SetActive(true);
            }
            GetComponent<Image>().enabled = true;
            GetComponent<Button>().enabled = true;
            GetComponentInChildren<Text>().text = lvl.ToString();
            GetComponent<Image>().sprite = BM.butImageOpened;

            // ACHIEVEMENTS
            if (Social.localUser.authenticated)
            {
                // The PlayerPrefs flag is set only inside the success callback. A failed report is
                // therefore attempted again on the next LoadBuilding at the same level.
                if (nameID == "war" && lvl == 25 && !PlayerPrefs.HasKey("achievement_legendary_warrior"))
                    Social.ReportProgress("ACHIEVEMENT_ID_LEGENDARY_WARRIOR", 100.0f, (bool success) =>
                    {
                        if (success) PlayerPrefs.SetInt("achievement_legendary_warrior", 1);
                    });
                if (nameID == "arch" && lvl == 25 && !PlayerPrefs.HasKey("achievement_elite_archer"))
                    Social.ReportProgress("ACHIEVEMENT_ID_ELITE_ARCHER", 100.0f, (bool success) =>
                    {
                        if (success) PlayerPrefs.SetInt("achievement_elite_archer", 1);
                    });
                if (nameID == "wzrd" && lvl == 25 && !PlayerPrefs.HasKey("achievement_archmage"))
                    Social.ReportProgress("ACHIEVEMENT_ID_ARCHMAGE", 100.0f, (bool success) =>
                    {
                        if (success) PlayerPrefs.SetInt("achievement_archmage", 1);
                    });
                if (nameID == "boat" && lvl == 4 && !PlayerPrefs.HasKey("achievement_big_pockets"))
                    Social.ReportProgress("ACHIEVEMENT_ID_BIG_POCKETS", 100.0f, (bool success) =>
                    {
                        if (success) PlayerPrefs.SetInt("achievement_big_pockets", 1);
                    });
            }
        }
        else if (Parent != null && Parent.lvl > 0)
        {
            for (int i = 0; i < corridor.Length; i++)
            {
                corridor[i].SetActive(true);
            }
            GetComponent<Image>().enabled = true;
            GetComponent<Button>().enabled = true;
            GetComponent<Image>().sprite = BM.butImageClosed;
        }
        else if (lvl == 0)
        {
            for (int i = 0; i < corridor.Length; i++)
            {
                corridor[i].SetActive(false);
            }
            GetComponent<Image>().enabled = false;
            GetComponent<Button>().enabled = false;
            CreateChildImage(transform, null);
        }

        // Ultimate players have FirstByGems cleared each time the building loads.
        if (PlayerPrefs.GetInt("Ultimate") == 1){
            FirstByGems = false;
        }
    }

    /// <summary>
    /// Tints iconImage by state. A null icon gives fully transparent, level 0 gives 45% grey at 0.8
    /// alpha, and a built node gives 80% grey at 0.8 alpha.
    /// </summary>
    void CreateChildImage(Transform parent, Sprite icon)
    {
        if (icon == null)
        {
            iconImage.color = new Color(0, 0, 0, 0);
            return;
        }

        if (lvl == 0) {
            iconImage.sprite = icon;
            iconImage.color = new Color(1 * 0.45f, 1 * 0.45f, 1 * 0.45f, 0.8f);
        }
        else {
            iconImage.sprite = icon;
            iconImage.color = new Color(1*0.8f, 1*0.8f, 1*0.8f, 0.8f);
        }

    }

    /// <summary>
    /// LoadBuilding runs at the new level before saving, so the achievement checks see the raised
    /// value.
    /// </summary>
    public void UpBuilding() {
        lvl ++;
        LoadBuilding();
        SaveBuildingPrefs();
    }


    /// <summary>
    /// A missing key yields level 0, which LoadBuilding treats as unbuilt.
    /// </summary>
    public void LoadBuildingPrefs() {
        lvl = PlayerPrefs.GetInt("bld_" + nameID, 0);
    }

    public void SaveBuildingPrefs() {
        PlayerPrefs.SetInt("bld_" + nameID, lvl);
    }
}
