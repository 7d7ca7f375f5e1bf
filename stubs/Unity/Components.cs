// Stand-in for the Unity engine: renderers, textures, audio, animation, particles, colliders and cameras.
// They keep their state (what plays, volume, texture) and fire the clip events the host gave them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// Reads the size from a PNG header; false when the bytes are not a PNG.
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only the width and height are taken from the PNG header and no pixels are decoded;
            // JPEG data also returns false, unlike Unity, which decodes both PNG and JPEG into the
            // texture.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(sig)) return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() { return true; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uv;
        public Color32[] colors32;
        public int[] triangles;
        public Bounds bounds;
        public int vertexCount { get { return vertices.Length; } }
        public void MarkDynamic() { }
        /// <summary>
        /// Normals, tangents, uv, colours and bounds keep their old values here, unlike Unity's
        /// Clear, which empties all vertex data.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        /// <summary>
        /// This returns and sets the same instance as material, unlike Unity, where material gives
        /// the renderer its own copy and sharedMaterial gives the shared asset.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time; }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Contains(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return Math.Abs(d.x) <= 50f && Math.Abs(d.y) <= 50f;
        }
    }
    public class MeshCollider : Collider { public Mesh sharedMesh; }
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(100f, 100f, 1f);
        public Vector3 center;
        internal override bool Contains(Vector3 p)
        {
            Vector3 d = p - transform.position - center;
            return Math.Abs(d.x) <= size.x / 2f && Math.Abs(d.y) <= size.y / 2f;
        }
    }
    /// A 2D trigger box: overlapping enabled ones on active objects get OnTriggerEnter2D once per contact (Runtime.Step).
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(100f, 100f);
        internal bool Overlaps(Collider2D o)
        {
            Vector3 d = o.transform.position - transform.position;
            return Math.Abs(d.x) <= (size.x + o.size.x) / 2f && Math.Abs(d.y) <= (size.y + o.size.y) / 2f;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public void Render() { }
        /// <summary>
        /// The point is offset by the camera position with no projection, unlike Unity, which maps
        /// screen pixels through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + p; }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        bool playing, paused;
        float playedTime;

        public bool isPlaying { get { return playing && !paused; } }
        public void Play() { playing = true; paused = false; playedTime = 0f; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }

        void Update()
        {
            if (!isPlaying || clip == null) return;
            playedTime += Time.deltaTime;
            if (playedTime >= clip.length)
            {
                if (loop) playedTime = 0f;
                else playing = false;
            }
        }
    }

    /// An animation clip: a length and the events (function names) it sends at their times.
    public class AnimationClip : Object
    {
        public float length;
        public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        public static AnimationClip Create(string name, float length, params KeyValuePair<float, string>[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            clip.events.AddRange(events);
            return clip;
        }
    }

    /// Plays clips by name and sends their events to the object's behaviours as the clip time passes them.
    public class ClipPlayer : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public string current;
        public bool playing;
        public float speed = 1f;
        protected float clipTime;

        public AnimationClip GetClip(string name) { return name != null && clips.TryGetValue(name, out AnimationClip c) ? c : null; }
        public void AddClip(AnimationClip clip) { clips[clip.name] = clip; }

        protected void PlayClip(string name)
        {
            current = name;
            clipTime = 0f;
            playing = true;
            Advance(0f);
        }

        public void Stop() { playing = false; }

        void Update() { if (playing) Advance(Time.deltaTime * speed); }

        void Advance(float dt)
        {
            AnimationClip clip = GetClip(current);
            float from = clipTime;
            clipTime += dt;
            if (clip == null) { playing = dt <= 0f; return; }
            foreach (var e in clip.events.ToArray())
                if ((e.Key > from || (e.Key == 0f && from == 0f && dt == 0f)) && e.Key <= clipTime) gameObject.SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
            if (clipTime >= clip.length) playing = false;
        }
    }

    public class Animation : ClipPlayer
    {
        public bool isPlaying { get { return playing; } }
        public bool Play()
        {
            string name = current ?? clips.Keys.FirstOrDefault();
            if (name != null) PlayClip(name);
            return name != null;
        }
        public bool Play(string name) { PlayClip(name); return true; }
        public bool IsPlaying(string name) { return playing && current == name; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
        public bool IsName(string name) { return fullPathHash == Animator.StringToHash(name); }
    }

    public class Animator : ClipPlayer
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            int hash = name == null ? 0 : name.Aggregate(17, (h, ch) => h * 31 + ch);
            names[hash] = name;
            return hash;
        }
        public void Play(string name) { PlayClip(name); }
        /// <summary>
        /// A hash is only found if StringToHash has produced it before; otherwise the current clip
        /// becomes null, and the player stops on its next Update. Layer and normalizedTime are
        /// ignored, unlike Unity, which starts the state at normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { PlayClip(names.TryGetValue(stateNameHash, out string n) ? n : null); }
        public void Play(string name, int layer, float normalizedTime) { PlayClip(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// A trigger plays the clip of that name, if the animator has one (its state).
        public void SetTrigger(string name) { triggers.Add(name); if (clips.ContainsKey(name)) PlayClip(name); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimationClip clip = GetClip(current);
            float len = clip == null || clip.length <= 0f ? 1f : clip.length;
            return new AnimatorStateInfo { fullPathHash = StringToHash(current), normalizedTime = playing ? clipTime / len : Math.Max(1f, clipTime / len) };
        }
    }

    /// Plays for its duration, or until stopped when it loops.
    public class ParticleSystem : Component
    {
        bool playing;
        float startedAt;
        public float duration = 1f;
        public bool loop;
        public float startRotation;
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        /// <summary>
        /// The body is empty, unlike Unity, where Clear removes the particles that are alive.
        /// </summary>
        public void Clear() { }
    }
}
