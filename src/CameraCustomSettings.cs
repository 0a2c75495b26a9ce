using System;
using UnityEngine;

/// <summary>
/// Camera bounds for one boss arena location.
/// </summary>
[Serializable]
public class CameraCustomSettings
{
    public Locations location;
    public Vector2 minPosition;
    public Vector2 maxPosition;
}
