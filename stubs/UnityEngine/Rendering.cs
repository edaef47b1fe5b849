// Stand-in for what Unity's renderer, animator, audio and UI would show (not rebuilt): each
// change a person would see or hear becomes one line through StandIn.Engine.Say. Sprites are
// blank placeholders with a size in world units.
using System;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only Animator, AudioSource and Text write lines through Engine.Say; the other types just
    /// hold values that tests read back.
    /// </summary>
    public sealed class Sprite : Object
    {
        public Vector2 size { get; }

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The last trigger set, which stands for the state the animation is in.</summary>
        public string lastTrigger { get; private set; }

        public void SetTrigger(string trigger)
        {
            lastTrigger = trigger;
            Engine.Say($"anim {gameObject.name}: {trigger}");
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only Stop clears isPlaying, unlike Unity, where it turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.Say("sound: " + clip?.name);
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Engine.Say("sound stopped: " + clip?.name);
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public sealed class Canvas : Behaviour { }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public static class Screen
    {
        /// <summary>Portrait at start; the host turns the device.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, unlike Unity's RangeAttribute, which keeps them as min and max.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        private string shown = "";

        public string text
        {
            get => shown;
            set
            {
                if (shown == value) return;
                shown = value;
                Engine.Say($"text {gameObject.name}: {value?.Replace("\n", " | ")}");
            }
        }
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
