// Stand-in for Unity's rendering: nothing is drawn; cameras, renderers, materials, textures, lines and
// particle systems only remember what the scripts set, so that a host can show it.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            mainTexture = source.mainTexture;
        }

        /// <summary>
        /// Only the name "_Color" is stored, into color, and any other name is ignored, unlike
        /// Unity, which sets whichever shader property the name gives.
        /// </summary>
        public void SetColor(string name, Color value)
        {
            if (name == "_Color") color = value;
        }

        /// <summary>
        /// Likewise only "_MainTex" is kept, where Unity would set the named texture property.
        /// </summary>
        public void SetTexture(string name, Texture value)
        {
            if (name == "_MainTex") mainTexture = value;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] private bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // Reading material or materials gives this renderer its own copies, as in Unity.
        public Material[] materials
        {
            get
            {
                if (!instanced) sharedMaterials = Array.ConvertAll(sharedMaterials, m => new Material(m));
                instanced = true;
                return sharedMaterials;
            }
        }

        public Material material
        {
            get { return materials[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
