// Stand-in for the Unity engine: Renderer, SpriteRenderer, TrailRenderer, Material, Shader and Bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        // The first read gives the renderer its own copy, as the engine does.
        public Material material
        {
            get
            {
                if (instance == null)
                    instance = sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                return instance;
            }
            set { instance = sharedMaterial = value; }
        }
    }

    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // World box of the sprite: its size in units (pixels / pixelsPerUnit) scaled by the transform,
        // placed by its pivot. No sprite: an empty box at the position.
        public Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                if (sprite == null) return new Bounds(position, Vector3.zero);
                // Rotation is ignored and the box is flat in z, whereas Unity's bounds enclose the
                // sprite as rotated.
                Vector3 scale = transform.lossyScale;
                float w = sprite.rect.width / sprite.pixelsPerUnit * scale.x;
                float h = sprite.rect.height / sprite.pixelsPerUnit * scale.y;
                var center = new Vector3(position.x + (0.5f - sprite.normalizedPivot.x) * w, position.y + (0.5f - sprite.normalizedPivot.y) * h, position.z);
                return new Bounds(center, new Vector3(Mathf.Abs(w), Mathf.Abs(h), 0));
            }
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// The shader argument is dropped, unlike Unity's Material, which keeps it.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            renderQueue = source.renderQueue;
            values = new Dictionary<string, float>(source.values);
            keywords = new HashSet<string>(source.keywords);
        }

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetInt(string name, int value) => values[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 point) =>
            point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;

        public bool Intersects(Bounds other) =>
            min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
