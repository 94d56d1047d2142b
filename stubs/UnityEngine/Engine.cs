// Stand-in for the Unity engine (UnityEngine): the player loop. Keeps the scene's objects, sends the component
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and Invoke,
// destroys at the end of the frame, clones for Instantiate and switches scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every GameObject and component in static lists and drives them one frame per Step
    /// call. Each frame runs in this order: Time and scene loading advance, Start goes to
    /// components not yet started, Update, Tick, coroutines waiting on a frame, Invoke calls,
    /// LateUpdate, end-of-frame coroutines, and finally the destroys whose time has come. Start
    /// repeats for up to ten passes, so components created during Start also start in the same
    /// frame. While _suspend is above zero, as during Clone, adding components and activation
    /// changes send no messages; the clone's Awake and OnEnable go out once the copy is complete.
    /// Reset marks everything destroyed and empties all lists.
    /// </summary>
    internal static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<(Object target, float time)> _destroyQueue = new List<(Object, float)>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static int _suspend;

        private class InvokeCall
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(o => !o._destroyed && !o._isAsset).ToArray();

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Reset()
        {
            foreach (var go in _objects)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            _objects.Clear();
            _components.Clear();
            _destroyQueue.Clear();
            _coroutines.Clear();
            _invokes.Clear();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return SceneObjects().Where(o => !o._isAsset && o.activeInHierarchy);
            }
            return _components.Where(c => type.IsInstanceOfType(c) && !c._destroyed && !c._gameObject._isAsset && c._gameObject.activeInHierarchy).ToArray();
        }

        #region 消息

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (_messages.TryGetValue((type, message), out var found))
            {
                return found;
            }
            MethodInfo method = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    break;
                }
            }
            _messages[(type, message)] = method;
            return method;
        }

        internal static bool HasMessage(Component c, string message) => FindMessage(c.GetType(), message) != null;

        /// <summary>像引擎一样发消息：脚本抛出的异常写入日志，这一帧继续</summary>
        internal static void Send(Component c, string message)
        {
            var method = FindMessage(c.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Awake(Component c)
        {
            if (c._awoken || c._destroyed)
            {
                return;
            }
            c._awoken = true;
            Send(c, "Awake");
        }

        /// <summary>OnEnable 与 OnDisable 成对发送，不重复</summary>
        internal static void SendEnabled(Component c, bool enabled)
        {
            if (c._enableSent == enabled || c._destroyed)
            {
                return;
            }
            c._enableSent = enabled;
            Send(c, enabled ? "OnEnable" : "OnDisable");
            (c as Behaviour)?.OnEnabledChanged(enabled);
            if (!enabled && c is MonoBehaviour m && !m.gameObject.activeInHierarchy)
            {
                StopCoroutines(m);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only m_Type0 of each RequireComponent is used here; Unity also adds the second
                // and third types that the attribute can name.
                if (require.m_Type0 != null && go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            c._isAsset = go._isAsset;
            if (type.Assembly != typeof(Engine).Assembly)
            {
                Serialization.FillDefaults(c);
            }
            go._components.Add(c);
            _components.Add(c);
            if (_suspend == 0 && !go._isAsset && go.activeInHierarchy)
            {
                Awake(c);
                if (!(c is Behaviour b) || b.enabled)
                {
                    SendEnabled(c, true);
                }
            }
            return c;
        }

        /// <summary>物体在层级中的激活状态变化后，给它和子物体发 Awake/OnEnable 或 OnDisable</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (_suspend > 0 || go._isAsset || go._destroyed)
            {
                return;
            }
            var now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            foreach (var t in Subtree(go.transform))
            {
                foreach (var c in t.gameObject._components.ToArray())
                {
                    if (c._destroyed)
                    {
                        continue;
                    }
                    if (now)
                    {
                        Awake(c);
                        if (!(c is Behaviour b) || b.enabled)
                        {
                            SendEnabled(c, true);
                        }
                    }
                    else
                    {
                        SendEnabled(c, false);
                    }
                }
            }
        }

        private static IEnumerable<Transform> Subtree(Transform root)
        {
            yield return root;
            foreach (var child in root._children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (var t in Subtree(child))
                    {
                        yield return t;
                    }
                }
            }
        }

        private static IEnumerable<Transform> WholeSubtree(Transform root)
        {
            yield return root;
            foreach (var child in root._children.ToArray())
            {
                foreach (var t in WholeSubtree(child))
                {
                    yield return t;
                }
            }
        }

        #endregion

        #region 销毁

        internal static void QueueDestroy(Object target, float delay)
        {
            _destroyQueue.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (var t in WholeSubtree(go.transform).Reverse().ToArray())
                {
                    foreach (var c in t.gameObject._components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    t.gameObject._destroyed = true;
                }
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
                _objects.RemoveAll(o => o._destroyed);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else
            {
                target._destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            SendEnabled(c, false);
            if (c._awoken)
            {
                Send(c, "OnDestroy");
            }
            c._destroyed = true;
            _components.Remove(c);
            _coroutines.RemoveAll(r => r._owner == c);
            _invokes.RemoveAll(i => i.Owner == c);
        }

        #endregion

        #region 克隆

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? pose)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                copy.name = so.name + "(Clone)";
                Serialization.CopyFields(so, copy, new Dictionary<Object, Object>(), false);
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            _suspend++;
            try
            {
                clone = CloneHierarchy(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        Serialization.CopyFields(from, pair.Value, map, from.GetType().Assembly != typeof(Engine).Assembly);
                    }
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, worldSpace);
                }
                if (pose.HasValue)
                {
                    clone.transform.position = pose.Value.position;
                    clone.transform.rotation = pose.Value.rotation;
                }
            }
            finally
            {
                _suspend--;
            }
            if (clone.activeInHierarchy)
            {
                ActivationChanged(clone, false);
            }
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name)
            {
                layer = source.layer,
                tag = source.tag,
            };
            go._activeSelf = source._activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                _components.Add(copy);
                if (c is Behaviour b)
                {
                    typeof(Behaviour).GetField("_enabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, b.enabled);
                }
                map[c] = copy;
            }
            foreach (var child in source.transform._children)
            {
                var childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform._parent = go.transform;
                go.transform._children.Add(childClone.transform);
            }
            return go;
        }

        #endregion

        #region 协程与 Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                co._done = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co._routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co._done = true;
                _coroutines.Remove(co);
                return;
            }
            var current = co._routine.Current;
            switch (current)
            {
                case WaitForSeconds w:
                    co._wait = Time.time + w._seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co._wait = -(Time.realtimeSinceStartup + w._seconds) - 1;
                    break;
                case IEnumerator nested:
                    co._wait = StartCoroutine(co._owner, nested);
                    break;
                default:
                    co._wait = current;
                    break;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co._wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case float until when until >= 0:
                    return Time.time >= until - 1e-5f;
                case float realtime:
                    return Time.realtimeSinceStartup >= -realtime - 1 - 1e-5f;
                case Coroutine other:
                    return other._done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return !endOfFrame;
            }
        }

        /// <summary>只继续这一帧开始时已有的协程（新开的下一帧再继续），帧末的 WaitForEndOfFrame 都继续</summary>
        private static void ResumeCoroutines(bool endOfFrame, HashSet<Coroutine> existing)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done || !_coroutines.Contains(co) || (existing != null && !existing.Contains(co)))
                {
                    continue;
                }
                if (!Object.IsAlive(co._owner) || !co._owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co._done = true;
                _coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => c._owner == owner).ToArray())
            {
                StopCoroutine(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeCall { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (var call in _invokes.ToArray())
            {
                if (!_invokes.Contains(call) || Time.time < call.Time - 1e-5f)
                {
                    continue;
                }
                if (!Object.IsAlive(call.Owner))
                {
                    _invokes.Remove(call);
                    continue;
                }
                if (call.Repeat > 0)
                {
                    call.Time += call.Repeat;
                }
                else
                {
                    _invokes.Remove(call);
                }
                var method = FindMessage(call.Owner.GetType(), call.Method);
                if (method == null)
                {
                    Debug.LogError($"Trying to Invoke method: {call.Owner.GetType().Name}.{call.Method} couldn't be called.");
                    continue;
                }
                Send(call.Owner, call.Method);
            }
        }

        #endregion

        #region 帧

        private static bool Runs(Component c) => !c._destroyed && !c._isAsset && c._awoken && c._gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.Progress();

            var existing = new HashSet<Coroutine>(_coroutines);
            for (int pass = 0; pass < 10; pass++)
            {
                var starting = _components.Where(c => c is MonoBehaviour && !c._started && Runs(c)).ToArray();
                if (starting.Length == 0)
                {
                    break;
                }
                foreach (var c in starting)
                {
                    if (!c._started && Runs(c))
                    {
                        c._started = true;
                        Send(c, "Start");
                    }
                }
            }

            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour && c._started && Runs(c))
                {
                    Send(c, "Update");
                }
            }
            foreach (var c in _components.ToArray())
            {
                if (c.Ticks && Runs(c))
                {
                    try
                    {
                        c.Tick(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            ResumeCoroutines(false, existing);
            RunInvokes();
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour && c._started && Runs(c) && HasMessage(c, "LateUpdate"))
                {
                    Send(c, "LateUpdate");
                }
            }
            ResumeCoroutines(true, null);

            foreach (var item in _destroyQueue.ToArray())
            {
                if (Time.time >= item.time - 1e-5f)
                {
                    _destroyQueue.Remove(item);
                    DestroyNow(item.target);
                }
            }
        }

        /// <summary>换场景：不随场景保留的根物体全部销毁</summary>
        internal static void UnloadScene()
        {
            foreach (var go in SceneObjects().Where(o => o.transform.parent == null && !o._isAsset && !o._dontDestroyOnLoad).ToArray())
            {
                DestroyNow(go);
            }
        }

        #endregion
    }
}
