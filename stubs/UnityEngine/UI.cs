// Stand-in for Unity's UI (Image, Slider, Toggle), UnityEvent and AudioMixer: they hold their values and
// fire their events; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<PersistentCall> calls = new List<PersistentCall>();

        // A call wired in the scene: the method of that component, with an argument where it takes one.
        public void AddListener(Component target, string method, object argument = null)
        {
            calls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (call.target) Host.Call(call.target, call.method, call.argument == null ? new object[0] : new[] { call.argument });
            }
        }

        [Serializable]
        private sealed class PersistentCall
        {
            public Component target;
            public string method;
            public object argument;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        public UnityEvent onValueChanged = new UnityEvent();
        private float current;

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                // Listeners get no value here, unlike Unity, whose Slider passes them the new one.
                onValueChanged.Invoke();
            }
        }
    }

    public class Toggle : Behaviour
    {
        public UnityEvent onValueChanged = new UnityEvent();
        private bool on = true;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                // Likewise for Toggle, where Unity passes the new state.
                onValueChanged.Invoke();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public IReadOnlyDictionary<string, float> Values
        {
            get { return values; }
        }

        /// <summary>
        /// Any name is kept and true returned, while Unity returns false for a name that is not an
        /// exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}
