/*
 * Component that tags a GameObject with a path string, and only one is allowed per object.
 */
using System;
using UnityEngine;

[Serializable]
[SerializeField]
[DisallowMultipleComponent]
public class SavingObject : MonoBehaviour
{
    public string path;
}
