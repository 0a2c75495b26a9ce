/*
 * Raises the HP of any Creature standing in this trigger at a steady rate.
 */
using UnityEngine;

public class HealthRegen : MonoBehaviour {
    public float speed;

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.GetComponent<Creature>())
        {
            // This runs in a physics callback, so the rate is per second. Speed 5 adds 5 HP per
            // second of overlap.
            coll.GetComponent<Creature>().HP_cur += Time.deltaTime * speed;
        }
    }
}
