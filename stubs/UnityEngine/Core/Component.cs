// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Component, Behaviour and MonoBehaviour,
// the messages Unity sends them and their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal bool Awoken { get; private set; }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public override string name
        {
            get => _gameObject != null ? _gameObject.name : base.name;
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
            }
        }

        internal void Attach(GameObject go)
        {
            _gameObject = go;
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        internal virtual bool IsEnabledForMessages => true;

        internal void AwakeAndEnable()
        {
            if (!Awoken)
            {
                Awoken = true;
                Messages.Send(this, "Awake");
            }
            if (!IsDestroyed && IsEnabledForMessages && _gameObject.activeInHierarchy)
            {
                OnEnabled();
            }
        }

        internal virtual void OnEnabled()
        {
        }

        internal virtual void OnDeactivated()
        {
        }

        internal void DestroyFromGameObject()
        {
            PlayerLoop.StopCoroutinesOf(this);
            if (Awoken)
            {
                Messages.Send(this, "OnDestroy");
            }
            IsDestroyed = true;
        }

        internal override void DestroyNow()
        {
            // Unity logs an error when asked to destroy a Transform; here the call is dropped
            // silently.
            if (this is Transform)
            {
                return;
            }
            if (_gameObject.activeInHierarchy)
            {
                OnDeactivated();
            }
            DestroyFromGameObject();
            _gameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        private bool _isEnabledState;

        internal bool Started { get; set; }

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (IsDestroyed || !Awoken || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    OnEnabled();
                }
                else
                {
                    OnDeactivated();
                }
            }
        }

        public bool isActiveAndEnabled => !IsDestroyed && m_Enabled && gameObject.activeInHierarchy;

        internal override bool IsEnabledForMessages => m_Enabled;

        internal override void OnEnabled()
        {
            if (_isEnabledState)
            {
                return;
            }
            _isEnabledState = true;
            Messages.Send(this, "OnEnable");
        }

        internal override void OnDeactivated()
        {
            if (!gameObject.activeInHierarchy || IsDestroyed)
            {
                PlayerLoop.StopCoroutinesOf(this);
            }
            if (!_isEnabledState)
            {
                return;
            }
            _isEnabledState = false;
            Messages.Send(this, "OnDisable");
        }
    }

    /// <summary>
    /// Only StartCoroutine(IEnumerator) and StopCoroutine(Coroutine) are offered; Unity's
    /// MonoBehaviour also has StopAllCoroutines, Invoke and the string-named coroutine calls.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutine(routine);

    }
}
