// Stand-in for the part of Unity's serializer the game relies on, written for this project: the
// defaults a new component or ScriptableObject gets (serializable class fields instantiated,
// arrays and lists empty, strings "") and the field copy Instantiate makes, references inside the
// copied hierarchy remapped to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting of serializable classes and structs stops seven levels below the top object in
        /// this stub, unlike Unity's serializer, which goes ten levels deep.
        /// </summary>
        private const int MaxDepth = 7;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;

        private static bool IsSerializableStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsSerializable && !(t.Namespace ?? "").StartsWith("System") && t.Namespace != "UnityEngine";

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth)
            {
                return;
            }

            foreach (var f in SerializedFields(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (type == typeof(string))
                {
                    if (value == null)
                    {
                        f.SetValue(target, "");
                    }
                }
                else if (type.IsArray)
                {
                    if (value == null)
                    {
                        f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    }
                }
                else if (IsList(type))
                {
                    if (value == null)
                    {
                        f.SetValue(target, Activator.CreateInstance(type));
                    }
                }
                else if (IsSerializableClass(type))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(type);
                        f.SetValue(target, value);
                    }

                    FillDefaults(value, depth + 1);
                }
                else if (IsSerializableStruct(type))
                {
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object source, object destination, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (TryCopy(f.FieldType, f.GetValue(source), map, depth, out var copy))
                {
                    f.SetValue(destination, copy);
                }
            }
        }

        private static bool TryCopy(Type type, object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null serializable class field stays null in the copy in this stub, unlike Unity's
            // serializer, which keeps no null for such a field and gives the copy a new instance.
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }

            if (value is Object o)
            {
                copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }

            if (depth > MaxDepth)
            {
                return false;
            }

            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    TryCopy(type.GetElementType(), source.GetValue(i), map, depth + 1, out var element);
                    array.SetValue(element, i);
                }

                copy = array;
                return true;
            }

            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                var elementType = type.GetGenericArguments()[0];
                foreach (var item in (IList)value)
                {
                    TryCopy(elementType, item, map, depth + 1, out var element);
                    list.Add(element);
                }

                copy = list;
                return true;
            }

            if (IsSerializableClass(type) || IsSerializableStruct(type) || type.Namespace == "UnityEngine" && type.IsValueType)
            {
                copy = type.IsValueType ? value : Activator.CreateInstance(type);
                CopyFields(value, copy, map, depth + 1);
                return true;
            }

            return false;
        }
    }
}
