using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breakable crate: after HP damage it drops loot worth about its price and goes.
/// </summary>
public class Container : MonoBehaviour
{
    // Mobs that are stuck ignore a hidden container instead of breaking it.
    public bool hide;
    // Arrows shot from within 1 unit fly over it.
    public bool canBarricadeArch;
    public float price = 10;
    public float HP = 3;
    public int maxLoot = 3;
    // Coins and items, each with an ItemDrop.
    public GameObject[] drop;

    /// <summary>
    /// Mobs, traps and the player break it alike; notPlayerDamage changes nothing here.
    /// </summary>
    public void SetDamage(float dmg, bool notPlayerDamage = false)
    {
        // Destroy waits for the frame's end, so later hits of that frame are ignored.
        if (HP <= 0)
            return;
        HP -= dmg;
        if (HP > 0)
            return;

        // Like Mob.GenerateLoot: every round adds 1 to the price reached, and 70% of the rounds
        // also drop one entry of drop, adding its worth.
        List<GameObject> loot = new List<GameObject>();
        for (float p = 0; p < price && loot.Count < maxLoot && drop.Length > 0; p++)
        {
            if (Random.value > 0.7f)
                continue;
            GameObject g = Instantiate(drop[Random.Range(0, drop.Length)], transform.position, Quaternion.identity);
            g.SetActive(false);
            p += g.GetComponent<ItemDrop>().PricePerUnit * g.GetComponent<ItemDrop>().Value;
            loot.Add(g);
        }
        if (loot.Count > 0)
            FindObjectOfType<GameManager>().CreateLoot(loot, transform.position);
        Destroy(gameObject);
    }
}
