// Stand-in for the engine's player loop: a plain runtime that the host (example/ and tests) steps.
// It sends the scripts' messages by name, runs coroutines, the fixed step with 2D physics, delayed
// destruction and Instantiate. Time is simulated: it advances only by the steps the host takes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        private static double clock;
        private static double fixedAccumulator;
        private static bool quitSent;

        public static int frameCount { get; private set; }

        /// <summary>
        /// Set by Application.Quit; the host ends its run.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Ends the scene: every object is gone, the clock, input and physics start again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            clock = 0;
            fixedAccumulator = 0;
            frameCount = 0;
            quitSent = false;
            QuitRequested = false;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.Reset();
            Physics2D.Reset();
            Resources.Reset();
        }

        /// <summary>
        /// Holds the object outside the scene as a prefab; call it before adding components.
        /// </summary>
        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            RefreshActive(go);
        }

        /// <summary>
        /// One frame: Start, fixed steps with physics, Update, coroutines, LateUpdate, end of frame,
        /// destruction.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            clock += deltaTime;
            Time.time = (float)clock;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && IsRunning(mb))
                {
                    mb.started = true;
                    // If Start is written as an iterator returning IEnumerator, calling it here
                    // only makes the enumerator and drops it, so its body never runs; Unity runs
                    // such a Start as a coroutine.
                    Invoke(mb, "Start", null);
                }
            }

            fixedAccumulator += deltaTime;
            // Fixed steps are not capped: a step of 0.1 with fixedDeltaTime 0.02 runs FixedUpdate
            // and physics five times, and any longer step runs every step it owes, while Unity
            // limits a frame's catch-up by Time.maximumDeltaTime. The 1e-6 slack keeps float
            // rounding from dropping a step.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Only deltaTime switches for the fixed step; Time.time keeps the frame's value,
                // while Unity reports Time.fixedTime inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            Time.deltaTime = deltaTime;
            Broadcast("Update");
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RunCoroutines(true);

            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value <= clock + 1e-6)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }

            Input.EndFrame();

            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                SendMessage("OnApplicationQuit", null);
            }
        }

        /// <summary>
        /// Sends a message such as OnApplicationFocus or OnApplicationPause to every running script.
        /// </summary>
        public static void SendMessage(string message, object argument)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (IsRunning(mb)) Invoke(mb, message, argument);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsRunning(mb)) Invoke(mb, message, null);
            }
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.live;
        }

        internal static void Invoke(MonoBehaviour mb, string message, object argument)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null) return;
            object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
            // DoNotWrapExceptions lets a script's exception leave Invoke as thrown, so it ends the
            // whole Step and the scripts after it get no message that frame; Unity logs such an
            // exception and goes on with the other scripts.
            method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            string key = type.FullName + ":" + message;
            MethodInfo method;
            if (messageCache.TryGetValue(key, out method)) return method;

            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            }
            messageCache[key] = method;
            return method;
        }

        internal static void Added(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (mb.gameObject.live) Activate(mb);
        }

        /// <summary>
        /// Sends Awake and OnEnable, or OnDisable, where an object's active state in the hierarchy
        /// has changed.
        /// </summary>
        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.live)
            {
                go.live = now;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now) Activate(mb);
                    else Deactivate(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake", null);
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.live && !mb.destroyed)
            {
                mb.enableSent = true;
                Invoke(mb, "OnEnable", null);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Invoke(mb, "OnDisable", null);
            }
            foreach (Coroutine c in coroutines.Where(c => c.owner == mb).ToArray())
            {
                StopCoroutine(c);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var mb = behaviour as MonoBehaviour;
            if (mb == null || !mb.awoken || !mb.gameObject.live) return;
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Invoke(mb, "OnEnable", null);
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Invoke(mb, "OnDisable", null);
            }
        }

        internal static IEnumerable<T> FindAll<T>(bool includeInactive)
        {
            return objects.ToArray()
                .Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>());
        }

        #region Coroutines

        /// <summary>
        /// Runs the routine at once up to its first yield, as the engine does.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.live)
            {
                // Logged as an ordinary message here; Unity reports this case as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        private static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                StopCoroutine(c);
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frameCount;
            var seconds = c.wait as WaitForSeconds;
            if (seconds != null) c.resumeAt = clock + seconds.seconds;
        }

        /// <summary>
        /// A yield of null, 0 or a wait resumes on a later frame; WaitForEndOfFrame at the end of
        /// this one.
        /// </summary>
        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                // Only WaitForSeconds and WaitForEndOfFrame are special: any other yielded value,
                // a nested Coroutine included, resumes on the next frame, whereas Unity holds a
                // routine that yields a Coroutine until that one finishes.
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.yieldFrame >= frameCount) continue;
                if (c.wait is WaitForSeconds && clock < c.resumeAt - 1e-6) continue;
                Advance(c);
            }
        }

        #endregion Coroutines

        #region Destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, clock + delay));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (component != null && !(component is Transform))
            {
                DestroyComponent(component);
                component.owner.components.Remove(component);
            }
            else
            {
                // A Transform, or any object that is neither a GameObject nor another Component,
                // is only flagged destroyed here; Unity refuses to destroy a Transform and logs an
                // error, leaving it alone.
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
            go.live = false;
            go.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                if (mb.awoken) Invoke(mb, "OnDestroy", null);
                behaviours.Remove(mb);
            }
            component.destroyed = true;
        }

        #endregion Destruction

        #region Instantiate

        /// <summary>
        /// Copies the whole hierarchy into the scene: new components whose serialized fields are
        /// copied, with references into the copied hierarchy pointing at the copies.
        /// </summary>
        internal static Object Clone(Object original)
        {
            var component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            RefreshActive(copy);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.live = false;
            go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            go.transform.localPos = source.transform.localPos;
            go.transform.localRot = source.transform.localRot;
            go.transform.scale = source.transform.scale;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            map[source] = go;
            map[source.transform] = go.transform;

            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is MonoBehaviour) behaviours.Add((MonoBehaviour)copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    object value;
                    if (TryCopy(field.GetValue(source), map, out value)) field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Values, object references (remapped), arrays, lists and [Serializable] classes are copied;
        /// anything else keeps the new object's initial value.
        /// </summary>
        private static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;

            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped)) copy = mapped;
                return true;
            }

            Type type = value.GetType();
            var array = value as Array;
            if (array != null)
            {
                var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryCopy(array.GetValue(i), map, out item)) newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    list.Add(TryCopy(element, map, out item) ? item : null);
                }
                copy = list;
                return true;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        #endregion Instantiate
    }

    /// <summary>
    /// There is no timeScale: time, deltaTime and WaitForSeconds all follow the host's steps as
    /// given, where Unity scales them by Time.timeScale.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
