// Stand-in for the Unity engine: Instantiate's copy. The whole hierarchy is cloned; serialized fields
// (public or [SerializeField], not static, readonly or [NonSerialized]) are copied, [Serializable]
// classes, lists and arrays deeply, and references to objects inside the clone are pointed at their
// copies, as Unity's serializer does.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool asset = Engine.BuildingAsset;
            GameObject root = CloneObject(source, map, asset);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields(pair.Key, pair.Value, map, 0);

            var before = new List<MonoBehaviour>();
            if (parent != null)
                root.transform.AttachClone(parent);
            else if (!asset)
                root.sceneData = SceneManagement.SceneManager.ActiveData;
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (!asset)
            {
                foreach (GameObject go in map.Keys.OfType<GameObject>().Select(g => (GameObject)map[g]))
                    Engine.Register(go);
                Engine.ActivationChanged(root, before);
            }
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, bool asset)
        {
            var go = new GameObject(source.name, asset, source.transform.GetType());
            go.tag = source.tag;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
                map[c] = go.AddComponentInternal(c.GetType(), false, false);
            foreach (Transform child in source.transform.children)
                CloneObject(child.gameObject, map, asset).transform.AttachClone(go.transform);
            return go;
        }

        /// <summary>
        /// What Unity's serializer does to a new component: a serialized string, list, array or
        /// [Serializable] class is never null.
        /// </summary>
        internal static void Init(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || !Copyable(ft) || f.GetValue(target) != null)
                        continue;
                    if (ft == typeof(string))
                        f.SetValue(target, "");
                    else if (ft.IsArray)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (depth < 7 && ft != typeof(object) && !ft.IsAbstract)
                    {
                        object value = New(ft);
                        Init(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        /// <summary>Like Unity's serializer, a class without a parameterless constructor is made without one.</summary>
        internal static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Copyable(f.FieldType))
                        f.SetValue(target, Copy(f.GetValue(source), map, depth));
        }

        /// <summary>What Unity's serializer keeps: plain values, objects, arrays, lists and the game's [Serializable] classes.</summary>
        private static bool Copyable(Type type)
        {
            // A field declared as object counts as copyable here, so the clone gets the source's
            // value, shared unless that value's own type is copyable; Unity's serializer skips
            // fields of type object, so there the clone's field keeps what its own initializer
            // gave it.
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type == typeof(object))
                return true;
            // Nested containers pass this check: an array of arrays or a list of lists is copied
            // element by element, while Unity's serializer does not serialize jagged arrays or
            // nested lists, so those fields are not carried into a clone there.
            if (type.IsArray)
                return Copyable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Copyable(type.GetGenericArguments()[0]);
            return type.IsDefined(typeof(SerializableAttribute), true) && type.Assembly != typeof(object).Assembly;
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return value;
            }
            Type type = value.GetType();
            if (type.IsValueType || depth > 10)
                return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (!Copyable(type))
                return value;
            object clone = New(type);
            if (value is IDictionary dict)
            {
                foreach (DictionaryEntry e in dict)
                    ((IDictionary)clone)[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
            }
            else if (value is IList list)
            {
                foreach (object item in list)
                    ((IList)clone).Add(Copy(item, map, depth + 1));
            }
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
