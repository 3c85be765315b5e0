// Part of the engine stand-in: finds message methods (Awake, Update, ...) by name through reflection and calls them as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Calls the method with the given name on the target, if it has one; exceptions are logged as Unity logs them.
        internal static bool Send(object target, string name, object argument)
        {
            var method = argument != null ? Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 0);
            if (method == null)
            {
                return false;
            }
            var arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            try
            {
                var result = method.Invoke(target, arguments);
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included; Unity does this for Start and event messages, but reports a script
                // error when Update is a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (_methods.TryGetValue(key, out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(AnyInstance))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethod)
                    {
                        found = method;
                        break;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }
    }
}
