// The host's scene table, part: the base. See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Base() { }
}
