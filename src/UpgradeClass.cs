/*
 * Holds serializable upgrade settings: a base value, a per-level step, display flags and an ID.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeClass {

    public float valueDefault;
    public float valuePerLvl;
    public bool percents;
    public string id;
    public bool onlyOdd;
    public bool notInt;
}
