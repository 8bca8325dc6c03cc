// Stand-in for Unity (UnityEngine core): what the missing scene and prefab files gave - the serialized fields,
// filled when empty and copied by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nesting of plain classes stops at 8 levels here, while Unity's serializer allows 10.
        /// </summary>
        private const int MaxDepth = 8;

        internal static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly;
        }

        // Fields of `type` that Unity serializes (game types) or that hold an engine object's state (engine types).
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool game = IsGameType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Copyable(f.FieldType))
                    {
                        continue;
                    }
                    if (!game || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        private static bool Copyable(Type type)
        {
            // Any value type counts as copyable here, and so does a list or array of lists or
            // arrays, while Unity serializes only built-in or [Serializable] structs and skips
            // nested collections.
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Copyable(type.GetElementType());
            }
            if (IsList(type))
            {
                return Copyable(type.GetGenericArguments()[0]);
            }
            return IsPlainClass(type);
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsPlainClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // The fill rule: each empty serialized field of a game component the build made gets what the scene file gave.
        internal static void Fill(List<Component> made, GameObject prefabRoot)
        {
            for (int i = 0; i < made.Count; i++)
            {
                if (IsGameType(made[i].GetType()))
                {
                    FillFields(made[i], made[i].gameObject, prefabRoot, 0);
                }
            }
        }

        private static void FillFields(object target, GameObject owner, GameObject prefabRoot, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) == null && !(typeof(Object).IsAssignableFrom(f.FieldType) && IsRuntime(f)))
                {
                    object value = Make(f.FieldType, f.Name, owner, prefabRoot, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        // The game's classes mark the state they set while running with a [Header("Runtime")] section; the scene file
        // left the object references there empty.
        private static bool IsRuntime(FieldInfo field)
        {
            string header = null;
            foreach (FieldInfo f in field.DeclaringType.GetFields(Declared))
            {
                HeaderAttribute attribute = f.GetCustomAttribute<HeaderAttribute>();
                if (attribute != null)
                {
                    header = attribute.header;
                }
                if (f == field)
                {
                    return header == "Runtime";
                }
            }
            return false;
        }

        private static object Make(Type type, string name, GameObject owner, GameObject prefabRoot, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject))
            {
                return Child(owner, name, true);
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour))
            {
                if (!IsGameType(type))
                {
                    return Child(owner, name, true).AddComponent(type);
                }
                Object found = prefabRoot != null ? InTree(prefabRoot, type) : Engine.FindLoaded(type) ?? InParents(owner, type);
                return found ?? Child(owner, name, false).AddComponent(type);
            }
            if (depth < MaxDepth && !typeof(Object).IsAssignableFrom(type) && IsPlainClass(type))
            {
                object plain = Activator.CreateInstance(type, true);
                FillFields(plain, owner, prefabRoot, depth + 1);
                return plain;
            }
            return null;
        }

        private static GameObject Child(GameObject owner, string name, bool active)
        {
            GameObject child = new GameObject(name);
            child.SetActive(active);
            child.rectTransform.Reparent(owner.rectTransform, false);
            return child;
        }

        // A behaviour the fill made on an inactive child stands for its own field only, save for the children's
        // references back to it.
        private static Component InParents(GameObject owner, Type type)
        {
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        private static Component InTree(GameObject root, Type type)
        {
            List<Component> components = new List<Component>();
            GameObject.Collect(root, components, true);
            return components.Find(c => type.IsInstanceOfType(c));
        }

        // Copies the serialized state of `source` into `target`; objects found in `map` (the copied hierarchy) are
        // replaced by their copies.
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy, while Unity's Instantiate gives a null
                // string, array, list or [Serializable] class field an empty or new value.
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
                case IList list when IsList(value.GetType()):
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map, depth));
                    }
                    return newList;
            }
            if (value.GetType().IsValueType || depth >= MaxDepth)
            {
                return value;
            }
            // The copy takes the value's runtime type, so a subclass in a base-typed field stays a
            // subclass, while Unity serializes by the declared field type.
            object plain = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, plain, map, depth + 1);
            return plain;
        }
    }
}
