/*
 * Holds a serializable tutorial ID and its texts, edited as multi-line areas.
 */
using UnityEngine;

[System.Serializable]
public class Tutorial {

    public string tutID;

    [TextArea(2, 5)]
    public string[] tutTexts;

}
