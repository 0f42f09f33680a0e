// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): AnimationClip (a name, a length and its
// AnimationEvents) and AnimationEvent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        /// <summary>
        /// Scripts can't construct clips here, unlike with Unity's public constructor.
        /// </summary>
        internal AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length < 0f ? 0f : length;
        }

        public float length { get; private set; }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
            {
                return;
            }
            _events.Add(evt);
        }

        // The events whose time lies after `from` and at or before `to`, in time order.
        internal List<AnimationEvent> EventsBetween(float from, float to) => _events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time).ToList();
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; } = "";

        public string stringParameter { get; set; } = "";

        public int intParameter { get; set; }

        public float floatParameter { get; set; }
    }
}
