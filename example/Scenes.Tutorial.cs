// The host's scene table, part: the tutorial and the side rooms. See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Tutorial() { }
    static void Shop() { }
    static void Ambush() { }
    static void Treasury() { }
}
