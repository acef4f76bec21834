// Stands in for the engine (Unity 4): audio, animation and particles; they keep their flags, nothing is heard or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// With no clip length to end it, isPlaying stays true until Pause or Stop, where in Unity
        /// it turns false once a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationState
    {
        internal float start = -1f;
        public float length { get; internal set; }
        public float speed { get; set; }
    }

    // A clip plays for its length (scaled by its speed) from Play/CrossFade; a clip without a length never plays.
    public sealed class Animation : Behaviour
    {
        public string clipName;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { speed = 1f };
                return s;
            }
        }

        public void AddClip(string name, float length) { this[name].length = length; if (clipName == null) clipName = name; }

        public bool Play() { return clipName != null && Play(clipName); }

        public bool Play(string animation)
        {
            foreach (AnimationState s in states.Values) s.start = -1f;
            AnimationState st = this[animation];
            if (st.length <= 0f) return false;
            st.start = Time.time;
            return true;
        }

        /// <summary>
        /// No blending here: the named clip starts at once and every other clip stops, where Unity
        /// fades the weights over a fade length.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void Stop() { foreach (AnimationState s in states.Values) s.start = -1f; }

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return states.TryGetValue(name, out s) && s.start >= 0f && (Time.time - s.start) * System.Math.Abs(s.speed) < s.length;
        }

        public bool isPlaying { get { foreach (string n in states.Keys) if (IsPlaying(n)) return true; return false; } }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor;
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }
}
