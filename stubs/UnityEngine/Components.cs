// Stand-in for the game engine (UnityEngine): camera, renderers, collider, assets, audio, animator,
// canvas and the yield instructions. Nothing is drawn; the audio device prints what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Orthographic: z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
                ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class LineRenderer : Behaviour
    {
        /// <summary>Nothing is drawn.</summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>The sound device is a stand-in: a source prints one line when it starts or stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>A source that does not loop stops at the end of its clip.</summary>
        public bool loop;
        AudioClip playing;
        double from, until;

        public bool isPlaying => playing is not null && Engine.Now + 1e-6 >= from && Engine.Now < until;

        /// <summary>What the source plays now, or null.</summary>
        public AudioClip Playing => isPlaying ? playing : null;

        void Begin(AudioClip c, float delay, bool once)
        {
            if (c is null || !gameObject.activeInHierarchy) return;
            playing = c;
            from = Engine.Now + delay;
            until = once ? Engine.Now + delay + c.length : double.MaxValue;
            Console.WriteLine($"[audio] {name} plays {c.name}{(once ? " once" : "")} at volume {volume}{(delay > 0 ? $" after {delay}s" : "")}");
        }

        public void Play() => Begin(clip, 0, !loop);

        public void PlayDelayed(float delay) => Begin(clip, delay, !loop);

        public void PlayOneShot(AudioClip c) => Begin(c, 0, true);

        public void Stop()
        {
            if (playing is null || Engine.Now >= until) return;
            playing = null;
            Console.WriteLine($"[audio] {name} stops");
        }
    }

    /// <summary>Keeps the state and parameters it is given; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        public string State;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName) => State = stateName;

        public void Play(string stateName, int layer) => State = stateName;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float Seconds;

        public WaitForSecondsRealtime(float time) => Seconds = time;
    }

    public class WaitUntil
    {
        internal Func<bool> Predicate;

        public WaitUntil(Func<bool> predicate) => Predicate = predicate;
    }
}
