// Stand-in for the Unity engine: not the engine. Animation and Animator play named clips: a clip has a length
// and events; playing ends after the length and calls its events' methods on the object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public AnimationClip() { }
        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name; this.length = length; this.events.AddRange(events);
        }
        public void AddEvent(AnimationEvent e) { events.Add(e); }

        /// <summary>Calls the events in (from, to] on the object's scripts.</summary>
        internal void Fire(GameObject go, float from, float to)
        {
            foreach (AnimationEvent e in events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time).ToArray())
                if (go != null && go.activeInHierarchy) go.SendMessage(e.functionName, e.objectReferenceParameter, SendMessageOptions.DontRequireReceiver);
        }
    }

    [System.Serializable]
    public class AnimationState
    {
        internal AnimationClip clip;
        public float time;
        public float speed = 1;
        public float length { get { return clip.length; } }
        public string name { get { return clip.name; } }
        public float normalizedTime
        {
            get { return clip.length > 0 ? time / clip.length : 1; }
            set { time = value * clip.length; }
        }
    }

    /// <summary>Shared player of the legacy Animation and the Animator: one named clip at a time.</summary>
    public abstract class ClipPlayer : Behaviour
    {
        internal readonly List<AnimationState> states = new List<AnimationState>();
        [System.NonSerialized] internal AnimationState current;
        internal bool unscaled;
        public float speed = 1;

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            states.RemoveAll(s => s.clip.name == newName);
            states.Add(new AnimationState { clip = clip });
        }
        protected bool Start(string name, float normalizedTime = 0)
        {
            AnimationState s = states.FirstOrDefault(x => x.clip.name == name);
            if (s == null) { Debug.Log("Animation clip '" + name + "' not found on " + this.name); return false; }
            current = s;
            s.normalizedTime = normalizedTime;
            fresh = true;
            return true;
        }
        [System.NonSerialized] bool fresh;
        public bool isPlaying { get { return current != null; } }

        internal override void Tick()
        {
            AnimationState s = current;
            if (s == null) return;
            float from = fresh ? -1 : s.time;
            fresh = false;
            s.time += (unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * s.speed * speed;
            // Every clip stops at its length here, unlike Unity, which loops clips whose wrap mode
            // is set to loop.
            if (s.time >= s.clip.length) { s.time = s.clip.length; if (current == s) current = null; }
            s.clip.Fire(gameObject, from, s.time);
        }
    }

    public class Animation : ClipPlayer
    {
        public AnimationClip clip;
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.clip.name == name); } }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
            return Start(animation);
        }
        /// <summary>
        /// CrossFade switches at once in this stub, while Unity blends from the playing clip over a
        /// fade length of 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void Stop() { if (current != null) current.time = 0; current = null; }
    }

    public class Animator : ClipPlayer
    {
        /// <summary>Stand-in for the controller's default state: played when the animator first runs.</summary>
        public string defaultState;
        [System.NonSerialized] bool entered;
        internal override void Tick()
        {
            if (!entered && defaultState != null) Start(defaultState);
            entered = true;
            base.Tick();
        }
        public void Play(string stateName) { Start(stateName); }
        /// <summary>
        /// layer is ignored in this stub; Unity plays the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Start(stateName, normalizedTime); }
    }
}
