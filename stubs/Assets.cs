// Stand-in for Unity (assets, rendering, animation and sound): Sprite, Texture2D, SpriteRenderer, Animator,
// RuntimeAnimatorController, AnimationClip, AnimationEvent, AudioSource, AudioClip, AudioListener, ParticleSystem.
// Nothing is drawn or heard; each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        /// <summary>Seconds; settable in the stand-in.</summary>
        public float length { get; set; }
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }

    /// <summary>Stand-in controller: one looping clip whose speed is scaled by a float parameter.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly AnimationClip clip;
        /// <summary>Name of the Animator float that scales the clip's speed; null = speed 1.</summary>
        public readonly string speedParameter;

        public RuntimeAnimatorController(AnimationClip clip, string speedParameter)
        {
            this.clip = clip;
            this.speedParameter = speedParameter;
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        float clipTime;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>Setting a controller restarts its clip.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; clipTime = 0; }
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        /// <summary>Restarts the clip from its beginning.</summary>
        public void Play(int stateNameHash) => clipTime = 0;
        public void Play(string stateName) => clipTime = 0;

        void OnEnable() => clipTime = 0;

        /// <summary>Advances the looping clip; each event whose time is passed calls its method on the object's scripts.</summary>
        internal void Step(float deltaTime)
        {
            AnimationClip clip = controller ? controller.clip : null;
            if (clip == null || clip.length <= 0) return;
            float speed = controller.speedParameter == null ? 1f
                : floats.TryGetValue(controller.speedParameter, out float s) ? s : 1f;
            float from = clipTime, to = clipTime + deltaTime * speed;
            for (int loop = 0; loop * clip.length < to; loop++)
                foreach (AnimationEvent e in clip.events)
                {
                    float at = loop * clip.length + e.time;
                    if (at >= from && at < to && this) Engine.SendToAll(gameObject, e.functionName);
                }
            clipTime = to % clip.length;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Length in seconds is lengthSamples / frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();

        [Serializable]
        public class MainModule
        {
            public float duration = 5f;
        }
    }
}
