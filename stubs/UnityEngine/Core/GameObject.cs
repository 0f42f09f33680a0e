// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): GameObject, its components,
// activation (Awake/OnEnable/OnDisable in Unity's order), scenes and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;
        private Transform _transform;

        internal Scene OwnScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            OwnScene = SceneManager.SceneForNewObjects;
            All.Add(this);
            _transform = (Transform)AddComponent(components != null && components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components ?? Array.Empty<Type>())
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !IsDestroyed && _activeSelf && (_transform?.parent == null || _transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept as the tag, and CompareTag only compares strings. Unity throws when a
        /// tag that is not defined in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene => _transform.parent != null ? _transform.root.gameObject.OwnScene : OwnScene;

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.ForPrimitive(type);
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    go.AddComponent<CapsuleCollider>();
                    break;
                // Cylinder, Plane and Quad get a BoxCollider in this stub. Unity gives a Cylinder
                // a CapsuleCollider and a Plane or Quad a MeshCollider.
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && _transform != null && !(_transform is RectTransform))
            {
                var rect = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
                rect.CopyFrom(_transform);
                Components[Components.IndexOf(_transform)] = rect;
                rect.Attach(this);
                _transform = rect;
                return rect;
            }
            if (typeof(Transform).IsAssignableFrom(type) && _transform != null)
            {
                return _transform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            SerializedState.FillDefaults(component);
            Components.Add(component);
            if (!PlayerLoop.IsDeferringAwake && activeInHierarchy)
            {
                component.AwakeAndEnable();
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !IsNull(c) && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => Components.Where(c => !IsNull(c)).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (var child in _transform.Children.ToArray())
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var component = t.gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || IsDestroyed)
            {
                return;
            }
            var before = Subtree().Select(go => (go, go.activeInHierarchy)).ToList();
            _activeSelf = value;
            ApplyActivationChanges(before);
        }

        internal static void ApplyActivationChanges(List<(GameObject go, bool wasActive)> before)
        {
            foreach (var (go, wasActive) in before)
            {
                var isActive = go.activeInHierarchy;
                if (wasActive == isActive || IsNull(go))
                {
                    continue;
                }
                foreach (var component in go.Components.ToArray())
                {
                    if (IsNull(component) || go.activeInHierarchy != isActive)
                    {
                        continue;
                    }
                    if (isActive)
                    {
                        if (!PlayerLoop.IsDeferringAwake)
                        {
                            component.AwakeAndEnable();
                        }
                    }
                    else
                    {
                        component.OnDeactivated();
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in _transform.Children.ToArray())
            {
                foreach (var go in child.gameObject.Subtree())
                {
                    yield return go;
                }
            }
        }

        internal void MoveToScene(Scene target)
        {
            OwnScene = target;
        }

        internal void RemoveComponent(Component component)
        {
            Components.Remove(component);
        }

        internal override void DestroyNow()
        {
            if (IsDestroyed)
            {
                return;
            }
            foreach (var child in _transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            var wasActive = activeInHierarchy;
            foreach (var component in Components.ToArray())
            {
                if (wasActive)
                {
                    component.OnDeactivated();
                }
                component.DestroyFromGameObject();
            }
            _transform.parent?.Children.Remove(_transform);
            IsDestroyed = true;
            All.Remove(this);
        }
    }
}
