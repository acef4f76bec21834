// Stands in for the engine (Unity 4): cameras, renderers, materials, textures, meshes, lightmaps and GUI; they only hold their settings.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.All())
                {
                    if (go.destroyed || go.prefab || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float tanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5); } }

        /// <summary>
        /// This always projects in perspective over the whole screen, ignoring rect,
        /// orthographicSize and targetTexture; Unity maps into the camera's pixel rect and honours
        /// orthographic cameras.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = tanHalf;
            return new Vector3((v.x / (v.z * t * aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * t) + 1f) * 0.5f * Screen.height, v.z);
        }

        // Direction (camera space, z = 1) through a screen point.
        Vector3 Through(Vector3 p)
        {
            float t = tanHalf;
            return new Vector3((p.x / Screen.width * 2f - 1f) * t * aspect, (p.y / Screen.height * 2f - 1f) * t, 1f);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * (Through(position) * position.z); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * Through(position)); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material material
        {
            // The getter hands out the shared material itself, creating one only when the array is
            // empty; Unity's material getter gives the renderer its own copy, so other renderers
            // sharing the original are untouched.
            get { if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material() }; return sharedMaterials[0]; }
            set { sharedMaterials = new Material[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public sealed class TrailRenderer : Renderer { public float time = 5f; }

    public sealed class GUITexture : Behaviour { public Rect pixelInset; }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        internal System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; else properties[propertyName + "_ST"] = offset; }
    }

    public class Texture : Object { }

    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
        /// <summary>
        /// Nothing is copied, unlike Unity, which reads the active render target into the texture;
        /// the constructor also ignores its size and format.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture { width = width, height = height }; }
        public void DiscardContents() { }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Graphics
    {
        /// <summary>
        /// Nothing is drawn; Unity renders source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Mesh : Object { public int subMeshCount { get; set; } }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public sealed class LightmapData { public Texture2D lightmapFar { get; set; } }

    public sealed class LightmapSettings : Object { public static LightmapData[] lightmaps { get; set; } }

    public sealed class StaticBatchingUtility { public static void Combine(GameObject staticBatchRoot) { } }

    public class GUILayoutOption { }

    public class GUI
    {
        public static Color color { get; set; }
        public static int depth { get; set; }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayout
    {
        /// <summary>
        /// This always returns false; Unity returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
}
