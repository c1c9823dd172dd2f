// Stand-in for Unity's rendering types (UnityEngine.Camera, Renderer, MeshRenderer, MeshFilter, Mesh, Material,
// Shader, Texture, Texture2D, RenderTexture, Light): state holders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        // Half the height of the view at the given depth; the view spans the whole screen.
        float HalfHeight(float depth) { return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(v.z), w = h * Screen.width / Screen.height;
            return new Vector3((v.x / w + 1) * 0.5f * Screen.width, (v.y / h + 1) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = h * Screen.width / Screen.height;
            Vector3 v = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
            return transform.position + transform.rotation * v;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool own_material_;

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name in this stub; Unity appends "
                // (Instance)" to an instanced material's name.
                if (!own_material_ && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own_material_ = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own_material_ = false; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Plain public arrays here, so changing an element changes the mesh at once; Unity's Mesh
        /// properties hand out copies, and a change counts only once the array is assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color32[] colors32 = new Color32[0];

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors32 = new Color32[0]; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors_ = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            colors_ = new Dictionary<string, Color>(source.colors_);
        }

        public void SetColor(string propertyName, Color color) { colors_[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors_.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0); }
    }

    public class Shader : Object
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        // Width and height from the PNG's IHDR chunk (big-endian, bytes 16 to 23).
        internal static Texture2D FromPngFile(string path)
        {
            byte[] b = new byte[24];
            using (FileStream f = File.OpenRead(path)) f.ReadExactly(b, 0, 24);
            Texture2D t = new Texture2D();
            t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
            t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            return t;
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class Light : Behaviour
    {
    }
}
