// Stands in for UnityEngine.Renderer, SpriteRenderer and LineRenderer: kept values, no drawing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public Material sharedMaterial { get => mat; set => mat = value; }
        /// <summary>
        /// The same material object is returned each time, and a default one is made only when none
        /// is set; Unity instantiates a copy of the shared material for this renderer.
        /// </summary>
        public Material material { get => mat ??= new Material { name = "Default" }; set => mat = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = sprite ? sprite.bounds.size : Vector3.zero, l = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(s.x * Mathf.Abs(l.x), s.y * Mathf.Abs(l.y), 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }
}
