// Stand-in for the Unity engine: Camera, animation, particles, audio, rendering types, GUI, Gizmos, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, depth;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Runtime.objects)
                {
                    Camera c = g.tag == "MainCamera" && g.IsLive ? g.GetComponent<Camera>() : null;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    // Keeps the parameters and triggers set; the current state is what the host last set.
    public class Animator : Behaviour
    {
        public string state = "Idle";
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static int StringToHash(string name)
        {
            int h = -2128831035;
            foreach (char c in name) h = unchecked((h ^ c) * 16777619);
            return h;
        }
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = "trigger";
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
    }

    public class Animation : Behaviour
    {
        public string playing;
        /// <summary>
        /// Any name is accepted and true is returned, while Unity returns false when there is no
        /// clip of that name.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() => playing = null;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    // Plays from Play until Stop: there is no clip length to run out.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetTexture(string propertyName, Texture texture) => properties[propertyName] = texture;
        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
    }

    public class Renderer : Component
    {
        Material mat;
        public Material sharedMaterial { get => mat; set => mat = value; }
        /// <summary>
        /// Getting material here returns the shared instance itself, or a new blank one, whereas
        /// Unity clones the shared material on first access.
        /// </summary>
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
    }
    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class GUIText : Behaviour
    {
        public string text;
    }
    public class GUITexture : Behaviour { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing here, whereas Unity draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message = null) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are discarded here, whereas Unity keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
