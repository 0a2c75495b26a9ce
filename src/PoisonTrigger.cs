/*
 * A trigger area that applies AttackDebuff as poison on every physics step to each creature inside
 * it. The player character is always affected; mobs are affected only when their class is in the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoisonTrigger : MonoBehaviour
{
    public List<Mob.MobClassess> classes;

    public Debuff AttackDebuff;

    public float damage = 5;
    public float time = 1;


    void Update()
    {

    }

    public void Init(float _dmg, float _time, bool defaultTargets = true)
    {
        damage = _dmg;
        time = _time;
        // Init replaces the list, so any classes added earlier are dropped. With defaultTargets,
        // animals, humanoids and mutants are affected.
        classes = new List<Mob.MobClassess>();
        if (defaultTargets)
        {
            AddClass(Mob.MobClassess.animal);
            AddClass(Mob.MobClassess.humanoid);
            AddClass(Mob.MobClassess.mutant);
        }
    }

    public void AddClass(Mob.MobClassess mobClass)
    {
        classes.Add(mobClass);
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.GetComponent<Creature>())
        {
            if (coll.GetComponent<Character>() || classes.Contains(coll.GetComponent<Mob>().mobClass))
            {
                coll.GetComponent<Creature>().AddPoison(AttackDebuff);

            }
        }
    }

}
