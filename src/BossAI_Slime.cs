/*
 * Runs a slime boss fight. Start scales HP and each active Container's price by a saved level,
 * stages the player and camera for a short intro, and then sets target, which Update and
 * FixedUpdate wait for. Each FixedUpdate may randomly move the boss from BEGIN into an AGGRESSIVE
 * or POISONED phase and back, and each phase changes the speed and attack modifiers and the sprite
 * tint. After the phase logic, the boss either melees, fires arches at range, or walks to a random
 * wander point held in targetPosition, where Vector2.zero means no point. OnDamage spawns helper
 * slimes, but only while POISONED.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossAI_Slime : BossAI
{
    [Header("Custom")]
    public BOSS_SLIME_PHASES BossPhase;

    public GameObject slimeMob;

    /// <summary>
    /// Base seconds between arch volleys; FixedUpdate adds 0 to 2 more at random.
    /// </summary>
    public float archCD = 3f;
    [Range(0, 1)]
    public float changePhaseChance = 0.05f;

    [Range(0,1)]
    public float hpAggressive = 0.7f;
    [Range(0, 1)]
    public float hpPoisoned = 0.55f;

    /// <summary>
    /// Base phase lengths, scaled by 0.5 to 1.5 when a phase starts: 10 gives 5 to 15 seconds.
    /// </summary>
    public float timeAggressive = 10f;
    public float timePoisoned = 15f;

    public enum BOSS_SLIME_PHASES
    {
        BEGIN,
        AGGRESSIVE,
        POISONED,
    }

    IEnumerator Start()
    {
        _creature.lvl = PlayerPrefs.GetInt("SlimeBoss");
        // Max HP grows by a third per level: HP_max 90 at lvl 3 gives 90 + 90*3/3 = 180.
        _creature.HP_max += _creature.HP_max * _creature.lvl / 3;
        _creature.HP_cur = _creature.HP_max;


        Container[] tempList = FindObjectsOfType<Container>();
        foreach (var v in tempList)
        {
            v.price += v.price * 0.15f * Mathf.Clamp(_creature.lvl, 0, 10);
        }

        _creature.Init();

        targetPC = FindObjectOfType<PlayerController>();
        mob = GetComponent<Mob>();
        targetPC.playerTarget = mob;

        // The Vector2 cast places the player 4.5 units below the boss with z set to 0.
        targetPC.transform.position = (Vector2)transform.position - 4.5f * Vector2.up;

        ActivateSpawners(false);

        Camera.main.transform.position = transform.position - Vector3.up * 2;

        targetPC.Staing(0);
        Camera.main.GetComponent<CameraController>().controled = false;

        UpdateStatsUI();

        yield return new WaitForSeconds(1.6f);

        Camera.main.GetComponent<CameraController>().controled = true;

        yield return new WaitForSeconds(0.2f);

        targetPC.Staing(1);
        target = targetPC.transform;

        archNext = Time.time + 1f;
        WG = FindObjectOfType<WorldGrid>();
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
        if (target == null)
            return;

        Rotate(target.position - transform.position);

        // Spawners turn on once HP falls below 60% while spawnersActive is false.
        if (_creature.HP_cur < _creature.HP_max * 0.6f && spawnersActive == false)
            ActivateSpawners(true);

        // The AGGRESSIVE test runs first, so below hpPoisoned both tests can pass on separate
        // rolls: at a 5% chance, a step goes AGGRESSIVE 5% of the time and POISONED about 4.75%.
        // Each phase change returns early, which skips movement for that step.
        if (BossPhase == BOSS_SLIME_PHASES.BEGIN && mob.HP_cur < mob.HP_max * hpAggressive 
            && Random.value < changePhaseChance)
        {
            BossPhase = BOSS_SLIME_PHASES.AGGRESSIVE;

            nextAgr = Time.time + timeAggressive * Random.Range(0.5f, 1.5f);
            speed_mod = 1.5f;
            attackDamageMod = 1.5f;
            attackSpeedMod = 3;
            // Clearing the wander point makes the next step choose an action at once.
            targetPosition = Vector2.zero;

            GetComponentInChildren<SpriteRenderer>().color = new Color(0.5f, 0, 0f, 0.9f);
            return;
        }
        else if (BossPhase == BOSS_SLIME_PHASES.BEGIN && mob.HP_cur < mob.HP_max * hpPoisoned && Random.value < changePhaseChance)
        {
            BossPhase = BOSS_SLIME_PHASES.POISONED;

            nextPois = Time.time + timePoisoned * Random.Range(0.5f, 1.5f);
            speed_mod = 0.5f;
            attackDamageMod = 1.5f;
            attackSpeedMod = 1f;

            GetComponentInChildren<SpriteRenderer>().color = new Color(0, 0.5f, 0f, 0.9f);
            return;
        }
        else if (BossPhase == BOSS_SLIME_PHASES.AGGRESSIVE && Time.time > nextAgr && Random.value < changePhaseChance)
        {
            BossPhase = BOSS_SLIME_PHASES.BEGIN;
            speed_mod = 1f;
            attackDamageMod = 1f;
            attackSpeedMod = 1f;

            GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1f, 0.9f);
            return;
        }
        else if (BossPhase == BOSS_SLIME_PHASES.POISONED && Time.time > nextPois && Random.value < changePhaseChance)
        {
            BossPhase = BOSS_SLIME_PHASES.BEGIN;
            speed_mod = 1f;
            attackDamageMod = 1f;
            attackSpeedMod = 1f;

            GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1f, 0.9f);
            return;
        }
        else if (BossPhase == BOSS_SLIME_PHASES.POISONED && Random.value < 0.1f)
        {
            // While POISONED, 10% of steps drop a bloodGo copy near the boss, removed after 15
            // seconds.
            Destroy(Instantiate(mob.bloodGo, transform.position - transform.right * Random.Range(-0.5f, 0.5f), transform.rotation), 15f);
        }

        // Without a wander point the boss decides at once; with one, it walks there until the
        // attack cooldown has passed.
        if (Time.time > nextAttack || targetPosition == Vector2.zero)
        {
            // Squared distance avoids a square root and is compared with attackDistance squared.
            float tempTargetDistance = (transform.position - target.position).sqrMagnitude;
            targetPosition = Vector2.zero;

            if (tempTargetDistance > _creature.attackDistance * _creature.attackDistance)
            {
                if (Time.time > archNext)
                {
                    Attack(11);

                    // The arch count depends on HP: above 90% it is 1, above 65% it is 3, above
                    // 15% it is 5, and otherwise 7; at 50% HP it is 5.
                    multiArch = _creature.HP_cur > _creature.HP_max * 0.9f ? 1 : 
                        _creature.HP_cur > _creature.HP_max * 0.65f ? 3 : 
                        _creature.HP_cur > _creature.HP_max * 0.15f? 5 : 7;

                    // Random.Range with int arguments returns 0, 1 or 2. The delay is added to the
                    // previous archNext rather than to Time.time, so after a long spell in melee
                    // range archNext can lag behind, and arches then fire on consecutive steps
                    // until it catches up.
                    archNext += archCD + Random.Range(0, 3);
                }
                else
                    MoveMain(target.position, tempTargetDistance);
            }
            else
            {
                Attack(0);
                nextAttack = Time.time + _creature.attackCD;

                do
                {
                    // Int Random.Range gives -4 to 7 on each axis; half the time the offset is
                    // negated, and then it is made relative to the boss. Points are redrawn until
                    // ObstacleToTarget returns false.
                    targetPosition = new Vector2(Random.Range(-4, 8), Random.Range(-4, 8));
                    if (Random.value < 0.5f)
                        targetPosition *= -1;

                    targetPosition += (Vector2)transform.position;
                } while (ObstacleToTarget(targetPosition));
            }
        }
        else
        {
            Staing(1);
            float tempRandomDistance = ((Vector2)transform.position - targetPosition).sqrMagnitude;
            // Within about 0.71 units (0.5 squared distance) the point counts as reached and is
            // cleared.
            if(tempRandomDistance > 0.5f)
                MoveMain(targetPosition, tempRandomDistance);
            else
                targetPosition = Vector2.zero;
        }
    }

    public override void OnDamage()
    {
        UpdateList();
        // Spawns only while POISONED, once spawnCD has passed, and while spawned holds fewer than
        // maxSpawns; UpdateList runs before spawned.Count is read.
        if (BossPhase == BOSS_SLIME_PHASES.POISONED && Time.time > nextSpawn && spawned.Count < maxSpawns)
        {
            // Helper slimes appear within 1.5 units on each axis and are 1.5 times larger. They
            // lose two behaviors, give no price and 1 XP, and chase the boss's target.
            var temp = Instantiate(slimeMob, (Vector2)transform.position + 
                new Vector2(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f)), Quaternion.identity);
            temp.transform.localScale *= 1.5f;

            temp.GetComponent<AIController>().behaviorsList.Remove(AIController.BEHAVIORS.COMBAT_DISTANCE);
            temp.GetComponent<AIController>().behaviorsList.Remove(AIController.BEHAVIORS.SPAWN_SELF_ON_DIE);

            temp.GetComponent<Mob>().mobPrice = 0;
            temp.GetComponent<Mob>().XP_price = 1;

            temp.GetComponent<AIController>().target = target;


            spawned.Add(temp);

            nextSpawn = Time.time + spawnCD;
        }
    }
}
