// Stand-in for Unity's meshes, renderers, materials, textures, camera and audio: own code written
// from this project's callers. Nothing is drawn or played; the state is kept so it can be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];

        public int[] triangles = new int[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return m_Vertices; }
            set
            {
                m_Vertices = value;
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// The getter hands back the shared mesh itself, while Unity's MeshFilter.mesh makes and
        /// returns a copy on first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Material : Object
    {
        private Dictionary<string, float> values = new Dictionary<string, float>();

        public Color color = Color.white;

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            values = new Dictionary<string, float>(source.values);
        }

        public void SetInt(string name, int value) { values[name] = value; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial;
        private bool instanced;

        /// <summary>The renderer's own material: the shared one is copied on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = sharedMaterial == null ? new Material("Default-Material") : new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> positions = new List<Vector3>();

        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Count; i++) positions[i] = newPositions[i];
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A PNG's size is read from its header.</summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            // Returns true for any bytes and loads no pixels; Unity's LoadImage returns false for
            // data it cannot decode.
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(n => n.enabled && n.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The screen position is ignored and the ray always runs along the camera's forward
            // axis; Unity casts through the given point.
            return new Ray(transform.position, transform.forward);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop; in Unity it also clears when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly,
    }
}
