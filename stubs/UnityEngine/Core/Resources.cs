// Stands in for UnityEngine.Resources and TextAsset: text files from the Resources folder beside the game, plus host-registered assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) => data = System.Text.Encoding.UTF8.GetBytes(text);
        internal TextAsset(byte[] bytes) => data = bytes;
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".yml", ".fnt" };
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        // Host side: an asset (prefab, ScriptableObject, ...) found under path; a GameObject becomes an asset (prefab).
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Engine.Asset(go);
            assets[path] = asset;
        }
        internal static void Clear() => assets.Clear();

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var a) && a) return a;
            foreach (var ext in textExt)
            {
                var f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return assets[path] = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// Only the one asset cached or found first under the path is type-checked, unlike Unity,
        /// which picks the asset of the requested type among several sharing that path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => Load(path) is Object o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
    }
}
