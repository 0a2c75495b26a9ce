/*
 * Spawns random mob prefabs around its own position while the player is within 20 units, using a
 * cooldown and a per-step chance. It caps live mobs from this spawner, total spawns, and the
 * GameManager mob list at 30. Each new mob is registered with GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour {
    public GameObject[] mobs;

    public float timer;
    public float range;
    [Range(0, 1)]
    public float spawnChance;

    /// <summary>
    /// A value of 0 disables either cap.
    /// </summary>
    public int maxCreatures_OneTime;
    public int maxCreatures_All;

    public LayerMask obstacles;

    private List<GameObject> mobsList;
    private int spawnedCount;

    public float next = 10;
    private Transform player;
    private GameManager GM;

    void OnEnable()
    {
        mobsList = new List<GameObject>();
        player = FindObjectOfType<PlayerController>().transform;
        GM = FindObjectOfType<GameManager>();
        next = Time.time+timer;
    }

    void FixedUpdate()
    {
        if ( maxCreatures_All>0 && spawnedCount >= maxCreatures_All)
            return;

        // Destroyed mobs compare equal to null, so ClearList prunes them before the live count is
        // checked. Each removal restarts the cooldown.
        if(maxCreatures_OneTime!=0 && mobsList.Count > 0)
        {
            ClearList();
            if (mobsList.Count >= maxCreatures_OneTime)
                return;
        }
        
        // Once the cooldown has passed, the chance is rolled every physics step until it succeeds.
        if (Time.time > next && Random.value < spawnChance && Vector2.Distance( transform.position, player.position)<20 && GM.mobsGo.Count<30)
        {
            int i = 0;
            Vector2 temp = Vector2.zero;
            do
            {

                // Random offsets within range on each axis are tried until a 0.5-radius circle
                // there hits no obstacle layer. After 30 blocked offsets it gives up until the
                // next step.
                temp = Vector2.zero + new Vector2(Random.Range(-range, range), Random.Range(-range, range));
                i++;
                if (i > 30)
                    return;
            }
            while (Physics2D.OverlapCircle((Vector2)transform.position + temp, 0.5f, obstacles));

            // The mob spawns at the free spot found above and gets 70% of its max HP.
            GameObject obj = Instantiate(mobs[Random.Range(0, mobs.Length)], (Vector2)transform.position + temp, Quaternion.identity);
            obj.GetComponent<Mob>().HP_max *= 0.7f;

            mobsList.Add(obj);
            if (obj.GetComponent<Mob>().bloodParticle || obj.GetComponent<Mob>().bloodSlimeParticle)
            {
                // bloodParticle is preferred over bloodSlimeParticle. The effect plays at the
                // spawner's position and is destroyed after one second.
                Destroy(Instantiate(obj.GetComponent<Mob>().bloodParticle ? obj.GetComponent<Mob>().bloodParticle : obj.GetComponent<Mob>().bloodSlimeParticle, transform.position, transform.rotation), 1f);
            }
            GM.mobsGo.Add(obj);
            GM.mobsCount++;
            spawnedCount++;

            next = Time.time+timer;
        }
    }

    void ClearList()
    {
        for(int i = mobsList.Count - 1; i >= 0; i--)
        {
            if (mobsList[i] == null)
            {
                mobsList.RemoveAt(i);
                next = Time.time + timer;
            }
        }
    }

}
