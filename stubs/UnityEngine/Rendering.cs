// Stand-in for Unity's camera, screen and renderers: an orthographic camera's screen and viewport mapping, and
// materials, sprite renderers, animators and blits that only keep the values they are given so they can be read
// back. Nothing is drawn. Written from what src/ and the example host call, not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1000;
        public static int height { get; } = 600;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera.
        public static Camera main => PlayerLoop.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        private float ViewHeight => orthographicSize * 2f;
        private float ViewWidth => ViewHeight * Screen.width / Screen.height;

        // Screen pixels (origin bottom left) to world, as an orthographic camera maps them.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * ViewWidth, c.y + (p.y / Screen.height - 0.5f) * ViewHeight, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / ViewWidth + 0.5f, (p.y - c.y) / ViewHeight + 0.5f, p.z - c.z);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(string name) { this.name = name; }

        public void SetFloat(string property, float value) => floats[property] = value;
        public void SetVector(string property, Vector4 value) => vectors[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0f;
        public Vector4 GetVector(string property) => vectors.TryGetValue(property, out Vector4 v) ? v : default;
    }

    // Holds no pixels.
    public class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public static class Graphics
    {
        // The material of the last blit: null for a plain copy.
        public static Material lastBlitMaterial { get; internal set; }

        public static void Blit(RenderTexture source, RenderTexture dest) => lastBlitMaterial = null;
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => lastBlitMaterial = mat;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }
}
