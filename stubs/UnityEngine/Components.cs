// Stand-in for the Unity engine (UnityEngine): the built-in components the scripts use. Renderers, materials, audio
// and particles keep their state and draw or sound nothing; the Animator plays named states that end after a
// length; the NavMeshAgent (UnityEngine.AI) walks straight to its destination.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Most components here only store the state the scripts set and read. Animator, ParticleSystem
    /// and NavMeshAgent advance that state in Tick each frame: the animator by speed over its
    /// state's length, the particle system until its duration runs out, and the agent straight
    /// toward its destination.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color> { ["_Color"] = Color.white };

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string propertyName, Color value) => _colors[propertyName] = value;

        public Color GetColor(string propertyName) => _colors.TryGetValue(propertyName, out var c) ? c : Color.clear;
    }

    public class Renderer : Component
    {
        [SerializeField] private Material _sharedMaterial;
        [NonSerialized] private Material _instance;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set
            {
                _sharedMaterial = value;
                _instance = null;
            }
        }

        /// <summary>与 Unity 一样，第一次取用时复制一份只属于这个渲染器的材质</summary>
        public Material material
        {
            get
            {
                if (_instance == null)
                {
                    _instance = _sharedMaterial == null ? new Material() : new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" };
                }
                return _instance;
            }
            set
            {
                _sharedMaterial = value;
                _instance = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float volume = 1;
        public bool mute;
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing && enabled;

        public void Play()
        {
            _playing = true;
            Debug.Log($"AudioSource: play {(clip != null ? clip.name : "(no clip)")} on {name}{(loop ? " (loop)" : "")}{(mute ? " (muted)" : "")}");
        }

        public void Stop() => _playing = false;

        public void Pause() => _playing = false;

        /// <summary>
        /// Here PlayOneShot does nothing and leaves isPlaying unchanged, whereas Unity plays the
        /// clip once on top of whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float length;
        public bool loop;
        public float normalizedTime;
        internal string name;

        public bool IsName(string stateName) => name == stateName;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    /// <summary>按名字播放状态；状态不循环，长度 1 秒，除非宿主另给（EngineHost.SetClipLength）</summary>
    public class Animator : Behaviour
    {
        internal static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>();

        public float speed = 1;
        [NonSerialized] private string _state;
        [NonSerialized] private float _normalizedTime;
        [NonSerialized] private bool _playback;

        /// <summary>
        /// This stub ignores layer and keeps one state for the whole animator, whereas Unity plays
        /// the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (_state != stateName || !float.IsNegativeInfinity(normalizedTime))
            {
                _state = stateName;
                _normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            }
        }

        public void StartPlayback() => _playback = true;

        public static int StringToHash(string name) => StringComparer.Ordinal.GetHashCode(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_state == null)
            {
                return default;
            }
            return new AnimatorStateInfo
            {
                name = _state,
                shortNameHash = StringToHash(_state),
                length = Length(_state),
                loop = false,
                normalizedTime = _normalizedTime,
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (_state == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state }, weight = 1 } };
        }

        private static float Length(string state) => ClipLengths.TryGetValue(state, out var l) ? l : 1f;

        internal override bool Ticks => true;

        internal override void Tick(float deltaTime)
        {
            if (_state != null)
            {
                _normalizedTime += deltaTime * speed / Length(_state);
            }
        }
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback,
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool loop
            {
                get => _system._loop;
                set => _system._loop = value;
            }

            public float duration
            {
                get => _system._duration;
                set => _system._duration = value;
            }

            public ParticleSystemStopAction stopAction
            {
                get => _system._stopAction;
                set => _system._stopAction = value;
            }
        }

        [SerializeField] private bool _loop = true;
        [SerializeField] private float _duration = 5f;
        [SerializeField] private ParticleSystemStopAction _stopAction;
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _time;

        public MainModule main => new MainModule(this);
        public bool isPlaying => _playing;

        public void Play()
        {
            _playing = true;
            _time = 0;
        }

        public void Stop() => _playing = false;

        internal override bool Ticks => true;

        /// <summary>不循环的粒子播完就停；停止动作为 Callback 时通知同一物体上的脚本</summary>
        internal override void Tick(float deltaTime)
        {
            if (!_playing || _loop)
            {
                return;
            }
            _time += deltaTime;
            // The system stops as soon as its duration has run, without waiting for live particles
            // as Unity does. The Disable and Destroy stop actions do nothing here, whereas Unity
            // disables or destroys the GameObject.
            if (_time >= _duration)
            {
                _playing = false;
                if (_stopAction == ParticleSystemStopAction.Callback)
                {
                    foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                    {
                        Engine.Send(c, "OnParticleSystemStopped");
                    }
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>没有导航网格：沿直线以 speed 走向目的地</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        [NonSerialized] private bool _hasPath;
        [NonSerialized] private Vector3 _destination;
        [NonSerialized] private Vector3 _velocity;

        public Vector3 velocity => _velocity;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            _hasPath = true;
            return true;
        }

        internal override void OnEnabledChanged(bool value)
        {
            if (!value)
            {
                _hasPath = false;
                _velocity = Vector3.zero;
            }
        }

        internal override bool Ticks => true;

        /// <summary>
        /// This stub ignores updateRotation and moves the agent at full speed at once, whereas
        /// Unity turns the agent toward its motion and accelerates it.
        /// </summary>
        internal override void Tick(float deltaTime)
        {
            if (!_hasPath)
            {
                _velocity = Vector3.zero;
                return;
            }
            var from = transform.position;
            var to = Vector3.MoveTowards(from, _destination, speed * deltaTime);
            transform.position = to;
            _velocity = deltaTime > 0 ? (to - from) / deltaTime : Vector3.zero;
            if (to == _destination)
            {
                _hasPath = false;
            }
        }
    }
}
