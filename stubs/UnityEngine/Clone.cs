// Stand-in for the Unity engine: Object.Instantiate. Clones a whole object tree with its components' serialized
// field values (public fields of serializable types, as the inspector holds them; every field of engine
// components) and re-points references that lead inside the cloned tree to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the Serializable/NonSerialized flags are what Unity's serializer goes by

namespace UnityEngine
{
    internal static class Cloner
    {
        // Every caller clones a GameObject.
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            // A Component passed here throws InvalidCastException, while Unity's Instantiate of a
            // component clones that component's whole GameObject and returns the copied component.
            GameObject source = (GameObject)original;
            source.CheckAlive();

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(source, null, map, pairs);
            root.objectName = source.objectName + "(Clone)";
            root.tr.localPosition = position;
            root.tr.localRotation = rotation;

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabledField = ((Behaviour)pair.Key).enabledField;
            }

            Engine.AddToScene(root);
            return root;
        }

        // Objects and components first (not yet in the scene, so no lifecycle while fields are copied).
        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.objectName, true);
            map[source] = copy;
            copy.activeSelfField = source.activeSelfField;
            copy.tr.localPosition = source.tr.localPosition;
            copy.tr.localRotation = source.tr.localRotation;
            copy.tr.localScale = source.tr.localScale;
            if (parent != null)
            {
                copy.tr.parentTr = parent;
                parent.children.Add(copy.tr);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    map[c] = copy.tr;
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.tr.children)
                CopyTree(child.go, copy.tr, map, pairs);
            return copy;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    // Private fields marked SerializeField are skipped on game types, unlike
                    // Unity, which copies them, so such a field keeps whatever the clone's
                    // constructor gave it.
                    if (!engineType && (!f.IsPublic || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(target, Map(f.GetValue(source), map));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            // A struct is returned as it is, so an object reference held inside a serializable
            // struct still points into the original tree, whereas Unity re-points it to the clone.
            if (value == null || value is string || value.GetType().IsValueType) return value;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(Map(source.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(Map(item, map));
                return copy;
            }
            if (!IsSerializable(value.GetType())) return value;
            Type type = value.GetType();
            object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, result, type, map);
            return result;
        }
    }
}
