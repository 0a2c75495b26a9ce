/*
 * Lists the transforms of creatures that enter this trigger and whose faction differs from the
 * Creature on this object or a parent. Each is dropped again on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class RangeTrigger : MonoBehaviour
{
    private Creature _creature;
    public List<Transform> targetsList = new List<Transform>();

    void Awake()
    {
        _creature = GetComponentInParent<Creature>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(!coll.GetComponent<Creature>())
        {
            return;
        }

        if (coll.GetComponent<Creature>().faction != _creature.faction)
        {
            // The Contains check keeps a creature listed only once, even if it enters again.
            if (!targetsList.Contains(coll.transform))
            {
                targetsList.Add(coll.transform);
            }
        }
        UpdateList();
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        // Removal ignores faction; transforms that were never listed are skipped.
        if (targetsList.Contains(coll.transform))
        {
            targetsList.Remove(coll.transform);
        }
        UpdateList();
    }

    public void UpdateList()
    {
        if (targetsList.Count > 0)
        {
            // Destroyed objects compare equal to null and are removed. Walking backwards keeps
            // RemoveAt from shifting items not yet visited.
            for (int i = targetsList.Count - 1; i >= 0; --i)
            {
                if (targetsList[i] == null)
                {
                    targetsList.RemoveAt(i);
                }
            }
        }
    }
}
