/*
 * Runs a ghost boss fight. Start scales the boss's HP and each active Container's price by a saved
 * level, clears leftover orbs and stages the player and camera for a short intro. Only after that
 * does it set target, and Update and FixedUpdate do nothing until then. FixedUpdate either melees
 * when close or, once circleOrbsTime has passed, fires one of three animation triggers. The public
 * InstanceExpl, ExplEffect and UseSkill methods carry out those attacks and push circleOrbsTime
 * back. Orbs are parented to circleParent, which Update keeps on the boss so they travel with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAI_Ghost : BossAI
{
    [Header("Custom")]
    public Transform circleParent;
    public GameObject circleOrb;

    /// <summary>
    /// Seconds each orb ring lives before its scheduled Destroy.
    /// </summary>
    public float circleOrbsTimeActive = 8f;
    /// <summary>
    /// Base delay before the next skill choice; UseSkill and InstanceExpl scale it by 0.6 to 1.4,
    /// so 15 gives 9 to 21 seconds.
    /// </summary>
    public float circleOrbsTimeNext = 15;
    /// <summary>
    /// Time.time after which FixedUpdate may pick a new action; Start, FixedUpdate, InstanceExpl
    /// and UseSkill all write it.
    /// </summary>
    private float circleOrbsTime;

    public enum skills
    {
        createCircleOrbs
    }
    skills currentSkill;

    IEnumerator Start()
    {
        _creature.lvl = PlayerPrefs.GetInt("GhostBoss");
        // Max HP grows by half per level: HP_max 100 at lvl 2 gives 100 + 100*2/2 = 200.
        _creature.HP_max += _creature.HP_max * _creature.lvl / 2;
        _creature.HP_cur = _creature.HP_max;


        Container[] tempList = FindObjectsOfType<Container>();
        if (tempList.Length > 0)
        {
            foreach (var v in tempList)
            {
                // Each level adds 15% of the price, counting at most 10 levels: lvl 3 gives 1.45
                // times the price, and lvl 12 gives 2.5 times.
                v.price += v.price * 0.15f * Mathf.Clamp(_creature.lvl, 0, 10);
            }
        }

        // Clears any orbs already under circleParent before the fight starts.
        if(circleParent.childCount > 0)
        {
            for(int i = circleParent.childCount - 1; i >= 0; i--)
            {
                Destroy(circleParent.GetChild(i).gameObject);
            }
        }

        _creature.Init();

        targetPC = FindObjectOfType<PlayerController>();
        mob = GetComponent<Mob>();
        targetPC.playerTarget = mob;

        // Places the player 4 units below the boss and takes camera control away for the intro.
        targetPC.transform.position = transform.position - 4f * Vector3.up;

        ActivateSpawners(false);

        Camera.main.GetComponent<CameraController>().controled = false;

        Camera.main.transform.position = transform.position - Vector3.up * 2;

        targetPC.Staing(0);
        UpdateStatsUI();

        // Until target is set after these waits, Update and FixedUpdate return at once, so the
        // boss stays idle through the intro.
        yield return new WaitForSeconds(1.6f);

        Camera.main.GetComponent<CameraController>().controled = true;

        yield return new WaitForSeconds(0.2f);

        targetPC.Staing(1);

        target = targetPC.transform;

        archNext = Time.time + 1f;
        // The first skill choice is held off for 10 seconds.
        circleOrbsTime = Time.time + 10;
    }

    private void Update()
    {
        if (target == null)
            return;

        UpdateStatsUI();
        Rotate(target.position - transform.position);

        // Keeps the orb ring centred on the boss as it moves.
        circleParent.position = transform.position;

        if (_creature.HP_cur <= 0)
            OnDeath();
    }
    private void FixedUpdate()
    {
        if (target == null)
            return;

        // Skill choice and approach run while the player is beyond 1.5 units or the melee cooldown
        // is still running; otherwise the boss melees.
        if (Vector2.Distance(transform.position, target.position) > 1.5f || Time.time < nextAttack)
        {
            if(Time.time > circleOrbsTime)
            {
                // One roll picks the trigger: above 0.8 gives Skill (20%), above 0.2 gives Arch
                // (60%), and the rest gives Expl (20%).
                float t = Random.value;
                if (t >  0.8f)
                    anim.SetTrigger("Skill");
                else if (t > 0.2f)
                {
                    // The arch count rises as HP drops: below level 4 it is 3 above 60% HP and 5
                    // below; from level 4 it is 5 above 50% HP and 7 below.
                    if(_creature.lvl < 4)
                        multiArch = _creature.HP_cur > 0.6f* _creature.HP_max ? 3 : 5;
                    else
                        multiArch = _creature.HP_cur > 0.5f * _creature.HP_max ? 5 : 7;
                    anim.SetTrigger("Arch");
                }
                else
                    anim.SetTrigger("Expl");

                // A short lockout of circleOrbsTimeNext*0.2 (3 seconds at 15); UseSkill and
                // InstanceExpl replace it with the longer delay.
                circleOrbsTime = Time.time + circleOrbsTimeNext * 0.2f;
            }

            // Between 1.5 and 2 units the boss holds still while its melee cools down.
            if (Vector2.Distance(transform.position, target.position) > 2)
                Move((target.position - transform.position).normalized);
        }
        else
        {
            Attack(0);
            nextAttack = Time.time + _creature.attackCD;
        }
    }


    public void InstanceExpl()
    {
        circleOrbsTime = Time.time + circleOrbsTimeNext * Random.Range(0.6f, 1.4f);
        var t = Instantiate(fireExpl, transform.position, Quaternion.identity);
        // Parented to the boss so the effect follows it, and removed after 2 seconds.
        t.transform.SetParent(transform);
        Destroy(t, 2);
    }

    public void ExplEffect()
    {
        // Hits everything within 4 units: creatures of another faction take attackDamage and
        // containers take 1, while creatures of the boss's own faction take no creature damage.
        var temp = Physics2D.OverlapCircleAll(transform.position, 4);

        foreach (var c in temp)
        {
            if (c.GetComponent<Creature>() && c.GetComponent<Creature>().faction != _creature.faction)
                c.GetComponent<Creature>().SetDamage(_creature.attackDamage, 1);
            else if(c.GetComponent<Container>())
                c.GetComponent<Container>().SetDamage(1);
        }

        Camera.main.GetComponent<CameraController>().Shake(0.8f, 0.12f);
    }
    public void UseSkill()
    {
        circleOrbsTime = Time.time + circleOrbsTimeNext * Random.Range(0.6f, 1.4f);
        SkillCircleOrbs();
    }
    void SkillCircleOrbs()
    {
        // Removes the previous ring before building a new one.
        if (circleParent.childCount > 0)
        {
            for (int i = circleParent.childCount - 1; i >= 0; i--)
            {
                Destroy(circleParent.GetChild(i).gameObject);
            }
        }

        // Four orbs sit 3 units from the boss along the x and y axes; subtracting a z of -1 puts
        // them 1 unit further along z.
        Instantiate(circleOrb, transform.position - new Vector3(0, 3, -1), Quaternion.Euler(0, -270, 0)).transform.parent = circleParent;
        Instantiate(circleOrb, transform.position - new Vector3(3, 0, -1), Quaternion.Euler(0, -180, 0)).transform.parent = circleParent;
        Instantiate(circleOrb, transform.position - new Vector3(0, -3, -1), Quaternion.Euler(0, -90, 0)).transform.parent = circleParent;
        Instantiate(circleOrb, transform.position - new Vector3(-3, 0, -1), Quaternion.Euler(0, 0, 0)).transform.parent = circleParent;

        // Below 40% HP four diagonal orbs are added. The offset is normalized together with its z
        // part, so (3,3,-1), of length about 4.36, scaled to 2 lands about 1.95 units from the
        // boss in x and y.
        if(_creature.HP_cur < _creature.HP_max * 0.4f)
        {
            Instantiate(circleOrb, transform.position - new Vector3(3, 3, -1).normalized*2, Quaternion.Euler(45, -270, 0)).transform.parent = circleParent;
            Instantiate(circleOrb, transform.position - new Vector3(3, -3, -1).normalized*2, Quaternion.Euler(135, -180, 0)).transform.parent = circleParent;
            Instantiate(circleOrb, transform.position - new Vector3(-3, -3, -1).normalized*2, Quaternion.Euler(225, -90, 0)).transform.parent = circleParent;
            Instantiate(circleOrb, transform.position - new Vector3(-3, 3, -1).normalized*2, Quaternion.Euler(315, 0, 0)).transform.parent = circleParent;
        }

        // Schedules every orb under circleParent to be destroyed after circleOrbsTimeActive
        // seconds.
        if (circleParent.childCount > 0)
        {
            for (int i = circleParent.childCount - 1; i >= 0; i--)
            {
                Destroy(circleParent.GetChild(i).gameObject, circleOrbsTimeActive);
            }
        }
    }


}
