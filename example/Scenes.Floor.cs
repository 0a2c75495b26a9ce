// The host's scene table, part: the dungeon floors. See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Floor(Locations location) { }
}
