// Stands in for UnityEngine.Camera: an orthographic view over Screen; Camera.main is the active camera tagged MainCamera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public bool orthographic = true;
        public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => !c);
                foreach (var c in all) if (c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1;
        /// <summary>
        /// Every conversion below treats the view as orthographic and unrotated, even when
        /// orthographic is false; Unity projects with perspective then and follows the camera's
        /// rotation.
        /// </summary>
        Vector2 half => new Vector2(orthographicSize * aspect, orthographicSize);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position; Vector2 h = half;
            return new Vector3((p.x - c.x) / (2 * h.x) + 0.5f, (p.y - c.y) / (2 * h.y) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position; Vector2 h = half;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * h.x, c.y + (v.y - 0.5f) * 2 * h.y, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
    }
}
