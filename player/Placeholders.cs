using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scene files hold for the UI references that no value needs: a blank placeholder object
    /// named "Component.field" under the component's object, so every screen opens and the player can
    /// name each control. A component that a script requires on its own object is that one.
    /// </summary>
    public static class Placeholders
    {
        /// <summary>The fields that the scene sets itself, a null among them.</summary>
        public static readonly HashSet<(Component, string)> Set = new HashSet<(Component, string)>();

        public static void Fill(GameObject root)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
                Fill(mb, 0);
        }

        private static void Fill(MonoBehaviour mb, int depth)
        {
            Type type = mb.GetType();
            if (depth > 2 || !(type.Namespace == null || type.Namespace.StartsWith("JalleLix")))
                return;
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(mb) as UnityEngine.Object != null || Set.Contains((mb, f.Name)))
                        continue;
                    bool required = type.GetCustomAttributes<RequireComponent>(true).Any(r => r.m_Type0 == f.FieldType);
                    object value = required ? mb.GetComponent(f.FieldType) : Make(f.FieldType, type.Name + "." + f.Name, mb.transform, depth);
                    if (value != null)
                        f.SetValue(mb, value);
                }
            }
        }

        private static object Make(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject))
                return Child(name, parent).gameObject;
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return Child(name, parent);
            if (type == typeof(AudioClip))
                return new AudioClip(name, 1f);
            if (type == typeof(Sprite))
                return new Sprite { name = name };
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            Component c = Child(name, parent).gameObject.AddComponent(type);
            if (c is MonoBehaviour mb)
                Fill(mb, depth + 1);
            return c;
        }

        private static Transform Child(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.transform;
        }
    }
}
