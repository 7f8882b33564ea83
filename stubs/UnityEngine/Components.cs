// Stand-in for the Unity engine: rendering, animation, audio, physics components and assets as plain state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return mBytes; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mProps = new Dictionary<string, object>(source.mProps); name = source.name; }
        public void SetFloat(string n, float v) { mProps[n] = v; }
        public void SetColor(string n, Color v) { mProps[n] = v; }
        internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        bool mInstanced;
        /// <summary>As in Unity: the first read gives this renderer its own copies of the materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!mInstanced) { m_Materials = m_Materials.Select(m => m == null ? null : (Material)m.CloneAsset()).ToArray(); mInstanced = true; }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); mInstanced = true; }
        }
    }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        /// <summary>The ray from the camera straight ahead (no projection is modelled).</summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, transform.rotation * Vector3.forward); }
    }

    public class Light : Behaviour { public Color color = Color.white; }

    public class Collider : Component { }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; }

    /// <summary>No physics world is simulated: rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
    }

    public class AnimationClip : Object
    {
        public float frameRate = 60;
        public WrapMode wrapMode;
        public float length { get; internal set; }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // Only the clip's length is kept, as the latest key time seen over all curves; the
            // curve itself is dropped, whereas Unity stores it for sampling.
            if (curve != null && curve.keys.Length > 0) length = Math.Max(length, curve.keys.Max(k => k.time));
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 0; } }
    }

    /// <summary>Legacy animation: plays a clip for its length (at its speed) of game time; nothing is sampled.</summary>
    public class Animation : Behaviour
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        AnimationState mPlaying;
        float mStart;
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationState this[string name] { get { return mStates.FirstOrDefault(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName) { mStates.RemoveAll(s => s.name == newName); mStates.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode }); }
        public bool Play(string animation)
        {
            var s = this[animation] ?? (clip != null && clip.name == animation ? new AnimationState { clip = clip, name = animation } : null);
            // An unknown name still becomes the playing state, with no clip and zero length: it
            // ends at once unless the component's wrapMode is Loop, when isPlaying stays true,
            // whereas Unity plays nothing.
            mPlaying = s ?? new AnimationState { name = animation };
            mStart = Time.time;
            return s != null;
        }
        /// <summary>Plays at once (the queue is not modelled).</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers) { Play(animation); return mPlaying; }
        public void Stop() { mPlaying = null; }
        bool Running
        {
            get
            {
                if (mPlaying == null) return false;
                var loop = (mPlaying.wrapMode == WrapMode.Default ? wrapMode : mPlaying.wrapMode) == WrapMode.Loop;
                return loop || Time.time - mStart < mPlaying.length / Math.Max(Math.Abs(mPlaying.speed), 1e-4f);
            }
        }
        public bool isPlaying { get { return Running; } }
        public bool IsPlaying(string name) { return Running && mPlaying.name == name; }
    }

    /// <summary>Alive for its duration of game time after Play (it plays on awake, as by default in Unity).</summary>
    public class ParticleSystem : Component
    {
        float mStart = Time.time;
        public float duration = 5;
        public bool loop;
        public bool IsAlive() { return loop || Time.time - mStart < duration; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        float mStart;
        bool mPlaying;
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// playOnAwake is stored, but nothing starts playback, unlike Unity, which plays the clip
        /// on awake when it is set.
        /// </summary>
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get { return mPlaying && clip != null && (loop || Time.time - mStart < clip.length); } }
        public void Play() { mPlaying = true; mStart = Time.time; }
        public void Stop() { mPlaying = false; }
    }
}
