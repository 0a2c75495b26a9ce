/*
 * Holds a tutorial ID, an array of tutorial strings, a GameManager reference and an in-range flag,
 * with no methods.
 */
using UnityEngine;

public class HelpTable : MonoBehaviour {

    public string tutorialID;
    GameManager GM;
    public string[] randomTutorials;
    bool inRange;
}
