// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the player loop that Unity runs every frame
// (Start, Update, coroutines, LateUpdate, triggers, scene loads, destroys), advanced by the host through UnityHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> _destroys = new List<(Object, float)>();
        private static int _deferring;

        internal static bool IsDeferringAwake => _deferring > 0;

        internal static void Deferred(Action build)
        {
            _deferring++;
            try
            {
                build();
            }
            finally
            {
                _deferring--;
            }
            if (_deferring == 0)
            {
                foreach (var go in GameObject.All.ToArray())
                {
                    if (!Object.IsNull(go) && go.activeInHierarchy)
                    {
                        foreach (var component in go.Components.ToArray())
                        {
                            if (!component.Awoken && go.activeInHierarchy)
                            {
                                component.AwakeAndEnable();
                            }
                        }
                    }
                }
            }
        }

        internal static void Step(float delta)
        {
            Time.Advance(delta);
            Input.BeginFrame();
            var behaviours = LiveBehaviours();
            foreach (var behaviour in behaviours.Where(b => !b.Started))
            {
                if (behaviour.isActiveAndEnabled && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Messages.Send(behaviour, "Start");
                }
            }
            Send(behaviours, "Update");
            RunCoroutines();
            Send(LiveBehaviours(), "LateUpdate");
            // Physics and trigger messages run here, after LateUpdate, and no FixedUpdate is sent.
            // Unity runs its fixed-step physics, FixedUpdate and trigger callbacks before Update
            // in each frame.
            Physics.Step();
            SceneManager.ProcessOperations();
            RunDestroys();
        }

        private static List<Behaviour> LiveBehaviours()
            => GameObject.All.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<Behaviour>().ToArray()).ToList();

        private static void Send(List<Behaviour> behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            _destroys.Add((target, Time.time + delay));
        }

        private static void RunDestroys()
        {
            var due = _destroys.Where(d => d.time <= Time.time).ToList();
            _destroys.RemoveAll(d => d.time <= Time.time);
            foreach (var (target, _) in due)
            {
                if (!Object.IsNull(target))
                {
                    target.DestroyNow();
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            MoveNext(coroutine);
            return coroutine.Finished ? null : coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                Finish(coroutine);
            }
        }

        internal static void StopCoroutinesOf(Component owner)
        {
            foreach (var coroutine in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList())
            {
                Finish(coroutine);
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.Finished = true;
            _coroutines.Remove(coroutine);
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in _coroutines.ToList())
            {
                if (coroutine.Finished)
                {
                    continue;
                }
                if (Object.IsNull(coroutine.Owner) || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                if (IsReady(coroutine))
                {
                    MoveNext(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.Waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= coroutine.WaitUntilTime;
                case Coroutine other:
                    return other.Finished;
                case AsyncOperation operation:
                    return operation.isDone;
                // Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included,
                // resumes on a later frame. In Unity, WaitForEndOfFrame resumes at the end of the
                // same frame, and WaitForFixedUpdate resumes after the next fixed step.
                default:
                    return coroutine.StartedFrame < Time.frameCount;
            }
        }

        private static void MoveNext(Coroutine coroutine)
        {
            coroutine.Waiting = null;
            while (coroutine.Stack.Count > 0 && !coroutine.Finished)
            {
                var top = coroutine.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    UnityHost.LoggedExceptions.Add(e);
                    Finish(coroutine);
                    return;
                }
                if (!more)
                {
                    coroutine.Stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    if (nested is CustomYieldInstruction)
                    {
                        coroutine.StartedFrame = Time.frameCount;
                        return;
                    }
                    continue;
                }
                coroutine.Waiting = current;
                coroutine.StartedFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    coroutine.WaitUntilTime = Time.time + wait.Seconds;
                }
                return;
            }
            if (!coroutine.Finished)
            {
                Finish(coroutine);
            }
        }

        internal static void Reset()
        {
            _coroutines.Clear();
            _destroys.Clear();
            _deferring = 0;
        }
    }
}
