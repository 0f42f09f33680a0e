// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): sends Unity's messages (Awake, Start,
// Update, OnTriggerEnter, ...) to the methods of that name, looked up on the most derived type first.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConcurrentDictionary<(Type, string, Type), MethodInfo> _methods = new ConcurrentDictionary<(Type, string, Type), MethodInfo>();

        internal static void Send(Component target, string message, params object[] args)
        {
            var method = Find(target.GetType(), message, args.Length == 1 ? args[0]?.GetType() : null);
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                // Awake and Update returning an IEnumerator are run as coroutines here too; Unity
                // refuses them with a script error.
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                UnityHost.LoggedExceptions.Add(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string message, Type argument)
        {
            return _methods.GetOrAdd((type, message, argument), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    var method = t.GetMethods(FLAGS).FirstOrDefault(m => m.Name == key.Item2 && Accepts(m.GetParameters(), key.Item3));
                    if (method != null)
                    {
                        return method;
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// A same-named method whose parameters don't fit is skipped silently; Unity logs a script
        /// error for it.
        /// </summary>
        private static bool Accepts(ParameterInfo[] parameters, Type argument)
            => parameters.Length == 0 || (parameters.Length == 1 && argument != null && parameters[0].ParameterType.IsAssignableFrom(argument));
    }
}
