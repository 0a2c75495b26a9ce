/*
 * Runs a torch holder that may start lit. Using a lit torch puts it out and drops a torch item.
 * Using an unlit one takes a torch from a Character's inventory to relight it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UO_Torch : IUO {
    public GameObject activeTorch;
    public GameObject torchDrop;
    public Item torchItem;
    
    [Range(0, 1)]
    public float activateChance = 0.5f;

    bool active;

    public override void Initialize()
    {
        // Random.value lies between 0 and 1, so 0.5 lights about half of the holders and 0 leaves
        // every one unlit.
        if (Random.value < activateChance)
            active = true;
        activeTorch.SetActive(active);
    }

    public override bool Condition(Creature t) {
        // Allows use while the torch is lit, or when the user is a Character carrying the torch
        // item.
        return active || t is Character && ((Character)t).inventory.Contains(torchItem);
    }

    public override void OnUse() {
        if (active) {
            activeTorch.SetActive(false);
            Instantiate(torchDrop, transform.position, torchDrop.transform.rotation).GetComponent<ItemDrop>().Init(0.1f);
        }
        else if (target is Character && ((Character)target).inventory.Contains(torchItem)) {
            ((Character)target).inventory.Remove(torchItem);
            activeTorch.SetActive(true);
            GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<PopupTextManager>().
                CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                "使用: 火把", Color.magenta, 1.5f);
        }
        else
            return;
        // Reached only after one of the two branches above has run; the early return leaves the
        // state unchanged.
        active = !active;
    }

}
