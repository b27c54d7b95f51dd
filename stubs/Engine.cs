// Stand-in for the Unity player loop: Engine is the host's part (not Unity API) that wakes components,
// runs frames, coroutines and end-of-frame destroys, clones prefabs and feeds the mouse; Time, Input,
// Debug, WaitForSeconds and Coroutine are the Unity API the scripts see of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<Component> components = new List<Component>();
        static readonly List<Component> pending = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<int, int> presses = new Dictionary<int, int>();
        static int lastId;
        static bool inFrame;
        internal static int frameCount;
        internal static double time;
        internal static Vector3 mouse;

        internal static int NextId() => ++lastId;

        /// <summary>A new GameObject outside the scene: it and all parented to it never wake, update or get found.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        public static void MoveMouse(Vector2 screenPosition) => mouse = screenPosition;

        /// <summary>Input.GetMouseButtonDown(button) is true during the next frame only.</summary>
        public static void Press(int button) => presses[button] = frameCount;

        internal static bool Pressed(int button) => presses.TryGetValue(button, out int frame) && frame == frameCount;

        public static void Click(UI.Toggle toggle)
        {
            if (toggle.interactable)
            {
                toggle.isOn = !toggle.isOn;
            }
        }

        public static void Run(float seconds)
        {
            for (double frames = Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            inFrame = true;
            List<Component> added = pending.ToList();
            pending.Clear();
            Wake(added);
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.started && behaviour.awoken && Running(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Call("FixedUpdate");
            Physics2D.Step();
            Call("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.Ready())
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Animator animator in Live<Animator>())
            {
                animator.Advance();
            }
            tickers.RemoveAll(ticker => !Guard(ticker));
            foreach (var entry in destroys.Where(d => d.at <= time + 1e-6).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            components.RemoveAll(c => c.destroyed);
            frameCount++;
            time = frameCount * (double)Time.deltaTime;
            inFrame = false;
        }

        /// <summary>An empty scene, no prefabs, time 0, for the next test.</summary>
        public static void Clear()
        {
            components.Clear();
            pending.Clear();
            coroutines.Clear();
            destroys.Clear();
            tickers.Clear();
            presses.Clear();
            Physics2D.Clear();
            frameCount = 0;
            time = 0;
            mouse = Vector3.zero;
        }

        internal static List<T> Live<T>() => components.Where(c => !c.destroyed && c.owner.InScene).OfType<T>().ToList();

        static bool Running(Behaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.owner.activeInHierarchy;

        static void Call(string message)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.started && Running(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void Attach(GameObject gameObject, Component component)
        {
            component.owner = gameObject;
            gameObject.components.Add(component);
            components.Add(component);
        }

        /// <summary>Components new to the scene wake at once during a frame, else as the next frame begins.</summary>
        internal static void Added(List<Component> added)
        {
            if (inFrame)
            {
                Wake(added);
            }
            else
            {
                pending.AddRange(added);
            }
        }

        /// <summary>Every Awake, then every OnEnable, of those on active scene objects.</summary>
        internal static void Wake(List<Component> woken)
        {
            foreach (Component component in woken)
            {
                component.registered = true;
                if (!component.awoken && component.owner.InScene && component.owner.activeInHierarchy)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
            }
            foreach (Behaviour behaviour in woken.OfType<Behaviour>())
            {
                if (behaviour.awoken && Running(behaviour) && behaviour.owner.InScene)
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        /// <summary>Calls the named message, at any access level, as Unity does; an exception is logged.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = target.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method != null)
            {
                Guard(() =>
                {
                    method.Invoke(target, args);
                    return true;
                });
            }
        }

        internal static bool Guard(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
                return false;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            if (!coroutine.owner || !coroutine.owner.owner.activeInHierarchy || !Guard(coroutine.routine.MoveNext))
            {
                coroutine.done = true;
                return;
            }
            coroutine.waitFor = coroutine.routine.Current;
            coroutine.resumeAt = time + (coroutine.waitFor is WaitForSeconds wait ? wait.seconds : 0);
            coroutine.resumeFrame = frameCount + 1;
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target != null)
            {
                destroys.Add((target, time + delay));
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is Component component && !(target is Transform))
            {
                component.destroyed = true;
                component.owner.components.Remove(component);
                return;
            }
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (Component part in gameObject.InChildren(true).ToList())
            {
                part.destroyed = true;
                part.owner.destroyed = true;
            }
        }

        /// <summary>Clones a whole hierarchy into the scene, fields that Unity serialises copied.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneObjects(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Added(copy.InChildren(true).ToList());
            return (T)map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map, Transform parent = null)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                Attach(copy, clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObjects(child.gameObject, map, copy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                    {
                        object value = CopyValue(field.GetValue(from), field.FieldType, map, out bool copied);
                        if (copied)
                        {
                            field.SetValue(to, value);
                        }
                    }
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, out bool copied)
        {
            copied = true;
            switch (value)
            {
                // A null stays null here, whereas Unity's serializer turns a null array, list or
                // serializable-class field into an empty one in the clone.
                case null:
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out Object clone) ? clone : reference;
                case Array array when array.Rank == 1:
                    Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map, out _), i);
                    }
                    return newArray;
                // A multidimensional array is cloned here as it stands, though Unity's serializer
                // leaves such fields out of a copy.
                case Array array:
                    return array.Clone();
                case IList list when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(type);
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, type.GetGenericArguments()[0], map, out _));
                    }
                    return newList;
            }
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object newValue = Activator.CreateInstance(type, true);
                CopyFields(value, newValue, map);
                return newValue;
            }
            copied = false;
            return null;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here, where Unity measures each frame. Every frame therefore advances
        /// time by the same step.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)Engine.time;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;

        public static bool GetMouseButtonDown(int button) => Engine.Pressed(button);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output and exceptions to standard error, where Unity writes both
        /// to its own console and log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal bool Ready()
        {
            if (done)
            {
                return false;
            }
            if (waitFor is Coroutine inner)
            {
                return inner.done;
            }
            return waitFor is WaitForSeconds ? Engine.time >= resumeAt - 1e-6 : Engine.frameCount >= resumeFrame;
        }
    }
}
