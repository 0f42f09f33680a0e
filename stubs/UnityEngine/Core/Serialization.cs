// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Unity's serialization rules as the scripts see
// them: serialized fields are never null once a component exists, and Instantiate copies them into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedState
    {
        private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(FLAGS))
                {
                    if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type type)
            => type.IsClass && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
               && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null;

        internal static void FillDefaults(object target, int depth = 0)
        {
            // Defaults are filled only down to depth 7 of nested serializable classes, while
            // Unity's serializer has a depth limit of 10.
            if (depth > 7)
            {
                return;
            }
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                {
                    continue;
                }
                var type = field.FieldType;
                object value = null;
                if (type == typeof(string))
                {
                    value = "";
                }
                else if (type.IsArray)
                {
                    value = Array.CreateInstance(type.GetElementType(), 0);
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = Activator.CreateInstance(type);
                }
                else if (type == typeof(AnimationCurve) || IsSerializableClass(type))
                {
                    value = Activator.CreateInstance(type, true);
                    FillDefaults(value, depth + 1);
                }
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        internal static object CopyValue(object value, IDictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
                case AnimationCurve curve:
                    return new AnimationCurve(curve.keys);
            }
            var type = value.GetType();
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // Structs and other values come back as they are, so an array or list inside a
            // serialized struct is shared by the clone and the original. Unity gives the clone its
            // own copy.
            return value;
        }

        internal static void CopyFields(object source, object target, IDictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (original is ScriptableObject scriptable)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(scriptable.GetType(), true);
                SerializedState.CopyFields(scriptable, copy, new Dictionary<Object, Object>());
                copy.name = scriptable.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            Object result = null;
            PlayerLoop.Deferred(() =>
            {
                var map = new Dictionary<Object, Object>();
                var root = CreateCopies(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    SerializedState.CopyFields(pair.Key, pair.Value, map);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldSpace);
                }
                result = map[original];
            });
            return result;
        }

        private static GameObject CreateCopies(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            copy.SetActive(source.activeSelf);
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            // For the root of a clone made without a parent, the local values become its world
            // values. Unity's Instantiate without a parent places the clone at the original's
            // world position and rotation.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform sourceRect)
            {
                var rect = (RectTransform)copy.transform;
                rect.anchorMin = sourceRect.anchorMin;
                rect.anchorMax = sourceRect.anchorMax;
                rect.sizeDelta = sourceRect.sizeDelta;
            }
            foreach (var component in source.Components.ToArray())
            {
                if (!(component is Transform))
                {
                    map[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (var child in source.transform.Children.ToArray())
            {
                CreateCopies(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
