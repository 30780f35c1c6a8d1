// Stand-in for the Unity engine (not the engine itself): its built-in components and attributes.
// Nothing is drawn or heard: renderers keep their values, the camera maps points between the
// 1920 x 1080 screen and its orthographic view, an audio source plays its clip for the clip's
// length, the animator remembers its last trigger and state. Gizmos belong to the editor: nothing
// calls them here.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip lasts 1 s.</summary>
        public float length = 1f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(
                c.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                position.z - c.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam.WorldToScreenPoint(worldPoint); }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Collider2D : Behaviour { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>The last trigger set and the last state played, for the host to show.</summary>
        public string lastTrigger { get; private set; }

        public string lastState { get; private set; }

        /// <summary>
        /// Only records the name; no controller runs here, whereas in Unity the trigger drives
        /// transitions in the controller's state machine.
        /// </summary>
        public void SetTrigger(string name) { lastTrigger = name; }

        public void Play(string stateName) { lastState = stateName; }
    }

    public class AudioSource : Behaviour
    {
        float _time;
        bool timeSet;

        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1f;
        public float spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        /// <summary>The playback position; set before Play, playing starts there.</summary>
        public float time
        {
            get { return _time; }
            set { _time = value; timeSet = true; }
        }

        public void Play()
        {
            if (clip == null) return;
            if (!timeSet) _time = 0f;
            timeSet = false;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            _time = 0f;
        }

        internal void Tick(float deltaTime)
        {
            if (!isPlaying || !enabled) return;
            _time += deltaTime;
            if (_time < clip.length) return;
            if (loop) _time %= clip.length;
            else Stop();
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Both draw calls do nothing here, whereas Unity draws gizmos in the editor's Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The limits are dropped here, while Unity keeps them in the attribute's min and max
        /// fields for the Inspector slider; HeaderAttribute below drops its text the same way,
        /// where Unity keeps it in a header field.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBase : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PreferBinarySerialization : Attribute { }
}
