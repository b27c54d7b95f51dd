// Stand-in for UnityEngine's Animator and the clip data the host gives it: the current clip is picked
// by Play, SetTrigger and SetBool; its events are sent as its time passes them and its stepped curves
// set a child's m_IsActive or a bool or float field each frame. A Once clip that has ended holds while
// its own bool is on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Evaluate holds each key's value until the next key, whereas Unity's AnimationCurve
    /// interpolates between keys along their tangents. Here a curve gives only the key values.
    /// </summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>Stepped: a key's value holds until the next key.</summary>
        public float Evaluate(float time) => keys.LastOrDefault(k => k.time <= time + 1e-6f, keys[0]).value;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Loop;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();

        public void AddEvent(AnimationEvent animationEvent) => events.Add(animationEvent);

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
            => curves.Add((relativePath, type, propertyName, curve));
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;

        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimationClip current;
        float clipTime;

        AnimationClip[] Clips => runtimeAnimatorController?.animationClips ?? new AnimationClip[0];

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>
        /// A bool or trigger here plays the clip of the same name directly. In Unity, bools and
        /// triggers are parameters that the controller's transitions read, and Play takes a state
        /// name.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
            {
                Play(name);
            }
            else if (current != null && current.name == name)
            {
                Fallback();
            }
        }

        public void SetTrigger(string name) => Play(name);

        public void Play(string stateName) => Switch(Clips.FirstOrDefault(c => c.name == stateName));

        void Fallback() => Switch(Clips.FirstOrDefault(c => GetBool(c.name)) ?? Clips.FirstOrDefault());

        void Switch(AnimationClip clip)
        {
            if (clip != null && clip != current)
            {
                current = clip;
                clipTime = 0f;
            }
        }

        internal void Advance()
        {
            if (!enabled || !gameObject.activeInHierarchy || Clips.Length == 0)
            {
                return;
            }
            current ??= Clips[0];
            AnimationClip clip = current;
            if (clip.wrapMode == WrapMode.Once && clipTime >= clip.length)
            {
                return;
            }
            float from = clipTime, to = clipTime + Time.deltaTime;
            bool ended = to >= clip.length;
            if (clip.wrapMode == WrapMode.Loop && ended)
            {
                Fire(clip, from, clip.length, false);
                to -= clip.length;
                Fire(clip, 0f, to, false);
            }
            else
            {
                Fire(clip, from, to, ended);
            }
            if (current != clip)
            {
                return;
            }
            clipTime = clip.wrapMode == WrapMode.Once && ended ? clip.length : to;
            foreach (var curve in clip.curves)
            {
                Apply(curve.path, curve.type, curve.property, curve.curve.Evaluate(clipTime));
            }
            if (clip.wrapMode == WrapMode.Once && ended && !GetBool(clip.name))
            {
                current = null;
                Fallback();
            }
        }

        void Fire(AnimationClip clip, float from, float to, bool toIncluded)
        {
            foreach (AnimationEvent animationEvent in clip.events.Where(e => e.time >= from && (e.time < to || toIncluded && e.time <= to)))
            {
                if (!destroyed)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                }
            }
        }

        void Apply(string path, Type type, string property, float value)
        {
            Transform target = path == "" ? transform : transform.Find(path);
            if (target == null)
            {
                return;
            }
            if (property == "m_IsActive")
            {
                target.gameObject.SetActive(value > 0.5f);
                return;
            }
            object component = target.gameObject.components.FirstOrDefault(type.IsInstanceOfType);
            FieldInfo field = type.GetField(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (component != null && field != null)
            {
                field.SetValue(component, field.FieldType == typeof(bool) ? (object)(value > 0.5f) : value);
            }
        }
    }
}
