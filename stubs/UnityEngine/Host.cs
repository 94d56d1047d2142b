// Stand-in for the Unity engine (UnityEngine): scene loading (UnityEngine.SceneManagement), the Android bridge
// (no Java VM: each call is logged and answers its type's default, or a stand-in object where the answer is an
// object), and the host side that the example and the tests use in the engine's place: step frames, say what
// each scene sets up, put objects at Resources paths, start afresh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) : this(className, true, args)
        {
        }

        /// <summary>logged 为 false 时不记新建：AndroidJavaClass（只是找到这个类）和桥答出的替身对象</summary>
        private protected AndroidJavaObject(string className, bool logged, object[] args)
        {
            _className = className;
            if (logged)
            {
                Log("new " + className, args);
            }
        }

        private static void Log(string call, object[] args)
        {
            Debug.Log($"AndroidJavaObject: {call}({string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j._className : a?.ToString() ?? "null"))})");
        }

        public void Call(string methodName, params object[] args) => Log($"{_className}.{methodName}", args);

        /// <summary>对象类型的结果给一个替身对象，其余给默认值</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Log($"{_className}.{methodName}", args);
            return Answer<T>($"{_className}.{methodName}");
        }

        public void CallStatic(string methodName, params object[] args) => Log($"{_className}.{methodName}", args);

        /// <summary>
        /// Unlike Call&lt;T&gt; and GetStatic&lt;T&gt;, this gives the default even where T is
        /// AndroidJavaObject, so a static call that should answer a Java object yields null in this
        /// stub; Unity would return a wrapper for that object.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log($"{_className}.{methodName}", args);
            return default;
        }

        /// <summary>对象类型的静态字段给一个替身对象，其余给默认值</summary>
        public T GetStatic<T>(string fieldName)
        {
            Log($"{_className}.{fieldName}", Array.Empty<object>());
            return Answer<T>($"{_className}.{fieldName}");
        }

        private static T Answer<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, false, null) : default;

        /// <summary>
        /// Empty in this stub; Unity's Dispose releases the Java reference the object holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false, null)
        {
        }
    }

    /// <summary>宿主一侧，只给示例和测试用：代替引擎走帧、布置场景、放资源、重新开始</summary>
    public static class EngineHost
    {
        [ModuleInitializer]
        internal static void Init()
        {
            // Unity 的运行时自带 Windows 代码页，读 Excel 要用
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        internal static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        /// <summary>重新开始：清空场景、资源、时间；工作目录设为程序所在目录（Unity 的项目根目录）。可给 PlayerPrefs 另换一个文件</summary>
        public static void Reset(string playerPrefsFile = null)
        {
            Engine.Reset();
            Resources.Reset();
            Scenes.Clear();
            Animator.ClipLengths.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.MouseDown = false;
            Physics.Pointed = null;
            if (playerPrefsFile != null)
            {
                PlayerPrefs.FilePath = playerPrefsFile;
            }
            PlayerPrefs.Reload();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        /// <summary>场景 index 加载时布置的物体</summary>
        public static void SetScene(int index, Action setup) => Scenes[index] = setup;

        /// <summary>立刻加载场景（游戏开始的场景）</summary>
        public static void LoadScene(int index) => SceneManagement.SceneManager.LoadScene(index);

        /// <summary>走一帧</summary>
        public static void Step(float deltaTime) => Engine.Step(deltaTime);

        /// <summary>按固定帧长走完这么多秒</summary>
        public static void Run(float seconds, float frame = 0.05f)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += frame)
            {
                Engine.Step(Math.Min(frame, seconds - t));
            }
        }

        /// <summary>在 Resources 路径上放一个物体（引擎从预制体加载的那种）：它离开场景，不再收到消息，以激活状态保存</summary>
        public static void PutResource(string path, Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                MarkAsset(go.transform);
                go._activeSelf = true;
            }
            else
            {
                obj._isAsset = true;
            }
            Resources.Put(path, obj);
        }

        private static void MarkAsset(Transform t)
        {
            t.gameObject._isAsset = true;
            t.gameObject._components.ForEach(c => c._isAsset = true);
            foreach (var child in t._children)
            {
                MarkAsset(child);
            }
        }

        /// <summary>Resources 文件夹（默认在程序所在目录的 Assets/Resources）</summary>
        public static string ResourcesFolder
        {
            get => Resources.Folder;
            set => Resources.Folder = value;
        }

        /// <summary>动画状态的长度（秒）</summary>
        public static void SetClipLength(string state, float seconds) => Animator.ClipLengths[state] = seconds;

        /// <summary>鼠标左键按住与否，以及指着的碰撞体（射线只打中它）</summary>
        public static void SetPointer(bool down, Collider pointed = null, Vector3 position = default)
        {
            Input.MouseDown = down;
            Input.mousePosition = position;
            Physics.Pointed = pointed;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<(int index, AsyncOperation op, int frames)> _loading = new List<(int, AsyncOperation, int)>();

        internal static void Reset() => _loading.Clear();

        /// <summary>
        /// Loads within this call, tearing down the old scene and running its setup before
        /// returning, whereas Unity's LoadScene completes the load on the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.UnloadScene();
            if (EngineHost.Scenes.TryGetValue(sceneBuildIndex, out var setup))
            {
                setup();
            }
            Debug.Log($"Scene {sceneBuildIndex} loaded");
        }

        /// <summary>异步加载：几帧之后换场景</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            _loading.Add((sceneBuildIndex, op, 0));
            return op;
        }

        internal static void Progress()
        {
            for (int i = 0; i < _loading.Count; i++)
            {
                var (index, op, frames) = _loading[i];
                frames++;
                op.progress = Math.Min(0.9f, frames * 0.3f);
                // allowSceneActivation is never read: each load switches on its third Progress
                // call, progress reading 0.3, 0.6, 0.9, then 1; Unity holds a load at 0.9 with
                // isDone false while activation is off.
                if (frames < 3)
                {
                    _loading[i] = (index, op, frames);
                    continue;
                }
                _loading.RemoveAt(i--);
                LoadScene(index);
                op.Complete();
            }
        }
    }
}
