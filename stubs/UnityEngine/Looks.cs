// Plain stand-in for the Unity engine's looks, sound and UI: there is no renderer, no sound device
// and no screen. Materials hold colours by property name, a sound prints its clip's name, UI
// elements hold their text and colour for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One shader per name.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>A colour never set reads as white.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.white;

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[1];
        bool instanced;

        /// <summary>The first read makes this renderer its own copies of its materials, so changing them touches no other renderer.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    instanced = true;
                }
                return sharedMaterials;
            }
        }

        public Material material
        {
            get => materials[0];
            set
            {
                sharedMaterials = new[] { value };
                instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        /// <summary>There is no animation to drive.</summary>
        public void SetBool(string name, bool value)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device: prints the clip's name.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine("sound: " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
