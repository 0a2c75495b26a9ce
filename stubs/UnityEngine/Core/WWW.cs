// Stands in for UnityEngine.WWW: reads a local file at once.
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url) => bytes = File.Exists(url) ? File.ReadAllBytes(url) : new byte[0];
        public byte[] bytes { get; }
        public bool isDone => true;
    }
}
