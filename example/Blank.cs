// The host's reflective helper: gives each inspector reference still null a blank placeholder, as a scene's file would
// hold one: an empty GameObject holding the component the field names, or blank art and sound.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Blank
{
    /// <summary>
    /// Components already handled by Fill. The set is kept across every call, so a component
    /// reached again under another root is skipped rather than filled twice.
    /// </summary>
    static readonly HashSet<Component> filled = new HashSet<Component>();
    /// <summary>
    /// Instance fields of any visibility, declared on one type only. FillFields walks the base
    /// types itself, so each level's private fields are read once.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static Sprite Sprite(string name = "blank")
    {
        var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// 44100 * 60 samples of one channel at 44100 Hz make a silent clip sixty seconds long, not
    /// streamed.
    /// </summary>
    public static AudioClip Clip(string name = "blank") => AudioClip.Create(name, 44100 * 60, 1, 44100, false);

    // Fills every component under root (and the root's own), once each.
    public static void Fill(GameObject root)
    {
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            if (c.GetType().Assembly != typeof(Object).Assembly && filled.Add(c)) FillFields(c);
    }

    static void FillFields(Component c)
    {
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
            {
                // && binds before ||, so a field is skipped when it is non-public without
                // SerializeField, or when it is readonly.
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.IsInitOnly) continue;
                var v = f.GetValue(c);
                // A Unity Object that compares false, as a destroyed one does, counts as empty and
                // is refilled; any other non-null value is kept.
                if (v != null && !(v is Object o && !o)) continue;
                var made = Make(f.FieldType, c, f.Name);
                if (made != null) f.SetValue(c, made);
            }
    }

    static object Make(Type t, Component owner, string name)
    {
        if (t == typeof(Sprite)) return Sprite(name);
        if (t == typeof(AudioClip)) return Clip(name);
        if (t == typeof(Material)) return new Material(Shader.Find(name));
        if (t == typeof(Font)) return new Font(name);
        if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(1, 1);
        // Any type but a GameObject or a concrete engine component type gets null, so such fields
        // stay unset.
        if (t != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract)) return null;
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        if (t == typeof(GameObject)) return go;
        // A Transform-derived type is added. Any other component is reused if the new object
        // already has one, otherwise it is added.
        return typeof(Transform).IsAssignableFrom(t) ? go.AddComponent(t) : go.GetComponent(t) ?? go.AddComponent(t);
    }
}
