/*
 * Serializable item record holding a path string and an effects string.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

[Serializable]
public class DungItem
{
    public string path;
    public string effects;

    public DungItem(string path)
    {
        this.path = path;
    }
}
