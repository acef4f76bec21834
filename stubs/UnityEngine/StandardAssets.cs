// Stands in for the engine's Standard Assets (Unity 4): image effect base, MotionBlur, ImageEffects helper, MeshCombineUtility.
namespace UnityEngine
{
    public class ImageEffectBase : MonoBehaviour
    {
        Material m;
        protected Material material { get { return m ?? (m = new Material()); } }
    }

    public class MotionBlur : ImageEffectBase
    {
        public float blurAmount = 0.8f;
    }

    public class ImageEffects
    {
        public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) { }
    }

    public class MeshCombineUtility
    {
        public struct MeshInstance
        {
            public Mesh mesh;
            public int subMeshIndex;
            public Matrix4x4 transform;
        }

        /// <summary>
        /// This returns an empty mesh with one submesh and ignores the instances that the Standard
        /// Assets utility merges.
        /// </summary>
        public static Mesh Combine(MeshInstance[] combines, bool generateStrips) { return new Mesh { subMeshCount = 1 }; }
    }
}
