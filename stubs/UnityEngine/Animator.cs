// Stand-in for Unity's Animator: it remembers its parameters, and plays the animation events that the
// host attaches, calling a method by name on the components of its GameObject as a clip's event would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly List<AnimationEvent> events = new List<AnimationEvent>();
        [NonSerialized] private List<(AnimationEvent e, float time)> playing = new List<(AnimationEvent, float)>();

        // After a trigger: calls method time seconds later when the condition (if any) holds at the trigger.
        public void AddEvent(string trigger, float time, string method, Func<Animator, bool> condition = null)
        {
            events.Add(new AnimationEvent { trigger = trigger, time = time, method = method, condition = condition });
        }

        // Calls method every interval seconds while the condition holds, as a looping clip's event does.
        public void AddRepeatingEvent(float interval, string method, Func<Animator, bool> condition)
        {
            AnimationEvent e = new AnimationEvent { time = interval, method = method, condition = condition };
            events.Add(e);
        }

        public void SetTrigger(string name)
        {
            // The trigger stays true here for good, so GetBool keeps reading it as true; in Unity
            // a trigger is reset once a transition consumes it.
            parameters[name] = true;
            foreach (AnimationEvent e in events)
            {
                if (e.trigger == name && (e.condition == null || e.condition(this))) playing.Add((e, 0f));
            }
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            // The weight is only stored and nothing reads it, whereas Unity blends the layer's
            // animation by it.
            layerWeights[layerIndex] = weight;
        }

        private void Update()
        {
            foreach (AnimationEvent e in events)
            {
                if (e.trigger != null) continue;
                e.elapsed = e.condition(this) ? e.elapsed + Time.deltaTime : 0f;
                if (e.elapsed < e.time) continue;
                e.elapsed = 0f;
                Host.Call(gameObject, e.method);
            }
            for (int i = 0; i < playing.Count; i++)
            {
                playing[i] = (playing[i].e, playing[i].time + Time.deltaTime);
            }
            foreach (var p in playing.ToArray())
            {
                if (p.time < p.e.time || !playing.Remove(p)) continue;
                Host.Call(gameObject, p.e.method);
            }
        }

        [Serializable]
        private sealed class AnimationEvent
        {
            public string trigger;
            public float time;
            public string method;
            public Func<Animator, bool> condition;
            public float elapsed;
        }
    }
}
