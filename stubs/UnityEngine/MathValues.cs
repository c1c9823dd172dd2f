// Stand-in for Unity's small value types (UnityEngine.Bounds, Ray, LayerMask, Random).
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct LayerMask
    {
        static readonly string[] names_ = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public int value;
        /// <summary>
        /// Only the built-in layer names resolve here; a name defined in a project's layer settings
        /// gives -1, where Unity returns its layer number.
        /// </summary>
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names_, layerName); }
    }

    public static class Random
    {
        static readonly System.Random rng_ = new System.Random();
        public static float value { get { return (float)rng_.NextDouble(); } }
        public static int Range(int min, int max) { return min >= max ? min : rng_.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
