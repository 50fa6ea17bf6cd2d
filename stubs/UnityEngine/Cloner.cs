// Stand-in for Unity's Instantiate and serialized-field rules, written for this project; not Unity's code.
#pragma warning disable SYSLIB0050 // Unity's serializer rules read the [Serializable]/[NonSerialized] marks
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Copies hierarchies the way Unity's serializer does: public and [SerializeField] fields of
    /// serializable types are copied, references into the copied hierarchy point at the copies,
    /// everything else keeps the value the field initializers gave it.
    /// </summary>
    internal static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a component can be copied here, and any other Object fails this
            // cast with an InvalidCastException, whereas Unity's Instantiate also copies other
            // objects such as ScriptableObject assets.
            GameObject srcRoot = original is GameObject g ? g : ((Component)original).gameObject;
            Map map = new Map();
            GameObject root = CopyTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, map, 0);

            Transform rt = root.transform, st = srcRoot.transform;
            if (position.HasValue)
            {
                rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                if (worldPositionStays)
                {
                    rt.localPosition = st.position;
                    rt.localRotation = st.rotation;
                    rt.localScale = st.lossyScale;
                    rt.SetParent(parent, true);
                }
                else rt.SetParent(parent, false);
            }
            else
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
            }
            Engine.ActivateNew(root);
            return map[original];
        }

        sealed class Map : Dictionary<Object, Object>
        {
            public KeyValuePair<Object, Object>[] ToArray()
            {
                KeyValuePair<Object, Object>[] a = new KeyValuePair<Object, Object>[Count];
                ((ICollection<KeyValuePair<Object, Object>>)this).CopyTo(a, 0);
                return a;
            }
        }

        /// <summary>New objects and components (no messages yet), hierarchy and local transforms.</summary>
        static GameObject CopyTree(GameObject src, Map map)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.activeSelfValue = src.activeSelfValue;
            dst.tag = src.tag;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = Engine.CreateComponent(dst, c.GetType(), false);
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                if (child.destroyed) continue;
                GameObject copy = CopyTree(child.gameObject, map);
                copy.transform.parentTransform = dst.transform;
                dst.transform.children.Add(copy.transform);
            }
            return dst;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            // Every value type in the UnityEngine namespace counts as serializable here, whereas
            // Unity's serializer handles only its fixed set of built-in structs.
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;   // vectors, colours, rects...
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static bool IsPlainData(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.Namespace == "UnityEngine" && t.IsValueType);

        static void CopyFields(object src, object dst, Map map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth + 1));
        }

        static object CopyValue(object value, Type type, Map map, int depth)
        {
            if (type == typeof(string)) return value ?? "";
            if (IsPlainData(type)) return value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = (Object)value;
                return o is not null && map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (depth > MaxDepth) return null;
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array srcArr = (Array)value;
                Array arr = Array.CreateInstance(et, srcArr?.Length ?? 0);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(srcArr.GetValue(i), et, map, depth), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (value != null)
                    foreach (object e in (IList)value) list.Add(CopyValue(e, et, map, depth));
                return list;
            }
            object result = New(type);
            if (value != null) CopyFields(value, result, map, depth);
            else FillEmpty(result, depth);
            return result;
        }

        /// <summary>A new instance; without a parameterless constructor the fields stay zero, as Unity's serializer leaves them.</summary>
        static object New(Type type) =>
            type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Null serialized arrays, lists and [Serializable] class fields get an empty value.</summary>
        internal static void FillEmptySerialized(object target) => FillEmpty(target, 0);

        static void FillEmpty(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (IsPlainData(t) || typeof(Object).IsAssignableFrom(t)) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (!t.IsValueType)
                    {
                        object inst = New(t);
                        FillEmpty(inst, depth + 1);
                        f.SetValue(target, inst);
                    }
                }
            }
        }
    }
}
