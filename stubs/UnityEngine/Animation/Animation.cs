// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the legacy Animation component. It plays a clip
// once for the clip's length in game time and sends the clip's AnimationEvents, by function name, to the
// MonoBehaviours of its GameObject as their time is passed.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        [SerializeField] private AnimationClip m_Animation;

        private AnimationClip _playing;
        private float _time;
        private float _sampledUpTo;
        private int _playFrame;
        private int _session;

        public AnimationClip clip
        {
            get => m_Animation;
            set => m_Animation = value;
        }

        public bool Play() => Begin(m_Animation);

        public void Stop()
        {
            _playing = null;
            _time = 0f;
            _session++;
        }

        private bool Begin(AnimationClip clip)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return false;
            }
            _playing = clip;
            _time = 0f;
            _sampledUpTo = float.NegativeInfinity;
            _playFrame = Time.frameCount;
            _session++;
            return true;
        }

        private void Update()
        {
            if (_playing == null)
            {
                return;
            }
            if (_playFrame != Time.frameCount)
            {
                _time += Time.deltaTime;
            }
            var clip = _playing;
            var session = _session;
            var reached = Math.Min(_time, clip.length);
            var due = clip.EventsBetween(_sampledUpTo, reached);
            _sampledUpTo = reached;
            foreach (var evt in due)
            {
                Deliver(clip, evt);
                if (session != _session)
                {
                    return;
                }
            }
            // The clip always plays once and stops at its end, while Unity's Animation follows the
            // clip's wrap mode and can loop.
            if (_time >= clip.length)
            {
                Stop();
            }
        }

        private void Deliver(AnimationClip clip, AnimationEvent evt)
        {
            var received = false;
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                var method = FindReceiver(behaviour.GetType(), evt.functionName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                var parameters = method.GetParameters();
                var args = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, evt) };
                try
                {
                    method.Invoke(behaviour, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    UnityHost.LoggedExceptions.Add(e.InnerException);
                }
            }
            if (!received)
            {
                Debug.LogError($"'{name}' AnimationEvent '{evt.functionName}' on animation '{clip.name}' has no receiver! Are you missing a component?");
            }
        }

        private static MethodInfo FindReceiver(Type type, string functionName)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var method = t.GetMethods(FLAGS).FirstOrDefault(m => m.Name == functionName && m.GetParameters().Length <= 1 && IsAccepted(m));
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private static bool IsAccepted(MethodInfo method)
        {
            var parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                return true;
            }
            var type = parameters[0].ParameterType;
            // A receiver taking an Object parameter isn't found here, unlike Unity, which passes
            // the event's objectReferenceParameter to it.
            return type == typeof(string) || type == typeof(int) || type == typeof(float) || type == typeof(AnimationEvent);
        }

        private static object Argument(Type type, AnimationEvent evt)
        {
            if (type == typeof(string))
            {
                return evt.stringParameter;
            }
            if (type == typeof(int))
            {
                return evt.intParameter;
            }
            if (type == typeof(float))
            {
                return evt.floatParameter;
            }
            return evt;
        }
    }
}
