using System.Collections;
using UnityEngine;

/// <summary>
/// Paladin boss: walks up and strikes, and from range throws its hammer (the PaladinHummer
/// child), standing behind its shield until the hammer is back.
/// </summary>
public class BossAI_Paladin : BossAI
{
    [Header("Custom")]
    public PaladinHummer hummer;
    public float throwCD = 6f;

    IEnumerator Start()
    {
        _creature.lvl = PlayerPrefs.GetInt("PaladinBoss");
        _creature.HP_max += _creature.HP_max * _creature.lvl / 2;
        _creature.HP_cur = _creature.HP_max;

        foreach (var v in FindObjectsOfType<Container>())
            v.price += v.price * 0.15f * Mathf.Clamp(_creature.lvl, 0, 10);

        hummer.gameObject.SetActive(false);
        _creature.Init();

        targetPC = FindObjectOfType<PlayerController>();
        mob = GetComponent<Mob>();
        targetPC.playerTarget = mob;
        targetPC.transform.position = transform.position - 4f * Vector3.up;

        ActivateSpawners(false);
        Camera.main.GetComponent<CameraController>().controled = false;
        Camera.main.transform.position = transform.position - Vector3.up * 2;
        targetPC.Staing(0);
        UpdateStatsUI();

        yield return new WaitForSeconds(1.6f);

        Camera.main.GetComponent<CameraController>().controled = true;

        yield return new WaitForSeconds(0.2f);

        targetPC.Staing(1);
        target = targetPC.transform;
        // The first throw comes 3 seconds after the intro.
        archNext = Time.time + 3f;
    }

    private void Update()
    {
        if (target == null)
            return;

        UpdateStatsUI();

        if (_creature.HP_cur <= 0)
            OnDeath();
    }

    private void FixedUpdate()
    {
        // While the hammer flies the paladin stands and blocks.
        if (target == null || hummer.gameObject.activeSelf)
            return;

        Rotate(target.position - transform.position);

        if (_creature.HP_cur < _creature.HP_max * 0.5f && !spawnersActive)
            ActivateSpawners(true);

        // Squared distances: throws from beyond 3 units with a clear line, strikes within reach.
        float distance = (target.position - transform.position).sqrMagnitude;
        float reach = _creature.attackDistance + _creature.attackRange;
        if (distance > 9 && Time.time > archNext && !ObstacleToTarget(target.position))
        {
            rigid.velocity = Vector2.zero;
            Block(true);
            hummer.gameObject.SetActive(true);
        }
        else if (distance > reach * reach)
            MoveMain(target.position, distance);
        else
        {
            rigid.velocity = Vector2.zero;
            // 30% strong blows, which can break the hero's block.
            Attack(Random.value < 0.3f ? 3 : 0);
        }
    }

    /// <summary>
    /// Called by PaladinHummer when the hammer is back.
    /// </summary>
    public void HummerSkillEvent()
    {
        Block(false);
        archNext = Time.time + throwCD * Random.Range(0.8f, 1.2f);
    }
}
