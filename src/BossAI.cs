using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the arena bosses: the boss HP bar, the arena's spawners, its minions and the kill
/// record that raises the boss's level for the next fight.
/// </summary>
public class BossAI : AIController
{
    [Header("Boss")]
    public GameObject fireExpl;
    public int maxSpawns = 4;
    public float spawnCD = 4f;
    public Image HP_bar;
    public Text nameText;

    protected PlayerController targetPC;
    protected Mob mob;
    protected float archNext;
    protected bool spawnersActive;
    protected List<GameObject> spawned = new List<GameObject>();
    protected float nextSpawn;
    protected float nextAgr;
    protected float nextPois;
    protected Vector2 targetPosition;
    bool dead;

    public void ActivateSpawners(bool enable)
    {
        foreach (Spawner s in FindObjectsOfType<Spawner>())
            s.enabled = enable;
        spawnersActive = enable;
    }

    public void UpdateStatsUI()
    {
        nameText.text = LanguageManager.Instance.GetTextValue("mobName_" + _creature.creatureID) + " " +
            LanguageManager.Instance.GetTextValue("main_lvl_short") + " " + _creature.lvl;
        HP_bar.fillAmount = _creature.HP_cur / _creature.HP_max;
    }

    /// <summary>
    /// Runs once, from Mob.Death or the boss's own Update. Each kill raises the level kept under
    /// the class name, e.g. "GhostBoss" for BossAI_Ghost.
    /// </summary>
    new public void OnDeath()
    {
        if (dead)
            return;
        dead = true;
        string key = GetType().Name.Replace("BossAI_", "") + "Boss";
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
        ActivateSpawners(false);
        HP_bar.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        base.OnDeath();
    }

    public void UpdateList()
    {
        spawned.RemoveAll(g => g == null);
    }
}
