// Stand-in for the Unity engine: GameObject, with components, activation, tags and messages.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only Quad is defined here, while Unity's enum also has Sphere, Capsule, Cylinder, Cube and
    /// Plane.
    /// </summary>
    public enum PrimitiveType { Quad }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Scene.Data sceneData;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] private bool activeSelfValue = true;
        [NonSerialized] private Transform transformValue;

        /// <summary>
        /// In this stub tag is a plain field, so any string is kept. In Unity it is a property
        /// whose setter throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        /// <summary>A RectTransform among the types becomes the object's transform, as in Unity.</summary>
        public GameObject(string name, params Type[] types)
            : this(name, Engine.BuildingAsset, types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            if (!isAsset)
            {
                sceneData = SceneManager.ActiveData;
                Engine.Register(this);
            }
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            isAsset = asset;
            transformValue = (Transform)AddComponentInternal(transformType, false);
        }

        public Transform transform => transformValue;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;
        public Scene scene => new Scene(transformValue.root.gameObject.sceneData);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            var before = Engine.ActiveBehaviours(this);
            activeSelfValue = value;
            Engine.ActivationChanged(this, before);
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelfValue = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            return AddComponentInternal(type, true);
        }

        internal Component AddComponentInternal(Type type, bool wake, bool required = true)
        {
            // Only the first type a RequireComponent names is added here, while Unity adds each
            // type the attribute lists.
            foreach (RequireComponent r in required ? type.GetCustomAttributes(typeof(RequireComponent), true) : Array.Empty<object>())
                if (GetComponent(r.m_Type0) == null)
                    AddComponentInternal(r.m_Type0, wake);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Cloner.Init(c, 0);
            components.Add(c);
            if (wake)
                Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
                Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                received |= Engine.Call(mb, methodName, value == null ? Array.Empty<object>() : new[] { value });
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// This stub adds only a MeshRenderer. A Unity primitive also gets a MeshFilter holding its
        /// mesh and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
