/*
 * Drives a thrown hammer. On enable it aims at the Character found in the scene and starts
 * TimedDamage, which every 0.3 seconds hits everything within 1.45 units for 0.5 and advances time
 * by 0.3. Update flies toward the player, or toward the player's position at launch, until time
 * reaches timeToActive, then flies back to parent. Once close, it stops the coroutine, notifies
 * the BossAI_Paladin on parent and deactivates itself. Entering a trigger deals 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaladinHummer : MonoBehaviour
{
    public Transform hummer;
    public Transform parent;

    public C.Factions targetFaction;

    public float timeToActive;
    public bool follow;
    Rigidbody2D rigid;
    Vector3 targetPos;
    Transform targetTransform;
    /// <summary>
    /// Counts TimedDamage ticks of 0.3 seconds, not frame time; timeToActive is capped at 10.
    /// </summary>
    float time;

    private void OnEnable()
    {
        targetTransform = FindObjectOfType<Character>().transform;
        targetPos = targetTransform.position;
        time = 0;
        if(rigid == null)
            rigid = GetComponent<Rigidbody2D>();

        StartCoroutine("TimedDamage");
    }
    void Update()
    {
        if (time < timeToActive)
        {
            if (follow)
                rigid.velocity = (targetTransform.position - transform.position) * 65f * Time.deltaTime;
            else            
                rigid.velocity = (targetPos - transform.position) * 120f * Time.deltaTime;            
        }
        else
        {
            rigid.velocity = (parent.position - transform.position) * 150f * Time.deltaTime;

            // About 0.71 units (0.5 squared distance) counts as back at parent.
            if ((parent.position - transform.position).sqrMagnitude < 0.5f)
            {
                StopCoroutine("TimedDamage");
                parent.GetComponent<BossAI_Paladin>().HummerSkillEvent();
                gameObject.SetActive(false);
            }
        }

        // Spins 45 degrees every frame.
        hummer.Rotate(hummer.forward, 45f);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        SendDamage(collision, 3f);
    }

    private void SendDamage(Collider2D c, float damage)
    {
        if (c.GetComponent<Creature>() && c.GetComponent<Creature>().faction == targetFaction)
        {
            c.GetComponent<Creature>().SetDamage(damage, 1);
        }
        else if (c.GetComponent<Container>())
        {
            c.GetComponent<Container>().SetDamage(1);
        }
    }

    IEnumerator TimedDamage()
    {
        while (gameObject.activeInHierarchy)
        {
            if (timeToActive > 10f)
                timeToActive = 10f;

            var temp = Physics2D.OverlapCircleAll(transform.position, 1.45f);


            foreach (var c in temp)
            {
                SendDamage(c, 0.5f);
            }

            time += 0.3f;
            yield return new WaitForSeconds(0.3f);
        }
    }
}
