// Stand-in for Unity's serialization, as Instantiate uses it: a copy of the object's hierarchy whose
// serialized fields (public or [SerializeField]) are copied, lists, arrays and [Serializable] classes
// as new copies, and references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            foreach (var o in map.Values) if (o is GameObject go) go.prefab = false;
            foreach (var o in map.Values) if (o is GameObject go) UnityHost.objects.Add(go);
            if (copy.activeInHierarchy) UnityHost.Wake(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            copy.SetActiveRaw(source.activeSelf);
            map[source] = copy;
            foreach (var c in source.components)
            {
                Component d = c.GetType() == typeof(Transform) ? copy.transform : copy.AddComponentRaw(c.GetType());
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map, pairs).transform.SetParentRaw(copy.transform);
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A value type is returned as it is, so the lists and object references inside a
            // [Serializable] struct are shared with the original rather than copied and remapped,
            // unlike Unity, which serializes a struct's fields as it does a class's.
            if (value is null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Unity's rule: a serialized string, list, array or [Serializable] class is never null on a
        /// live component.
        /// </summary>
        internal static void FillNulls(object target, int depth)
        {
            if (depth > 7) return;
            for (var t = target.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(target);
                    if (value is null)
                    {
                        if (f.FieldType == typeof(string)) value = "";
                        else if (f.FieldType.IsArray) value = Array.CreateInstance(f.FieldType.GetElementType(), 0);
                        else if (IsList(f.FieldType) || IsSerializableClass(f.FieldType)) value = Activator.CreateInstance(f.FieldType, true);
                        f.SetValue(target, value);
                    }
                    if (value is IEnumerable items && !(value is string))
                    {
                        foreach (var item in items) if (item != null && IsSerializableClass(item.GetType())) FillNulls(item, depth + 1);
                    }
                    else if (value != null && IsSerializableClass(value.GetType())) FillNulls(value, depth + 1);
                }
        }

        /// <summary>The engine's own fields all travel with a copy, but for [NonSerialized] ones.</summary>
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.IsLiteral) return false;
            if (f.DeclaringType.Assembly == engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        }
    }
}
