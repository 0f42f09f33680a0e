/*
 * Acts as a placeholder view whose real content is a prefab instantiated from an asset bundle each
 * time it opens. Init hides the container and keeps the context. Open shows the container,
 * instantiates the prefab, fits it to the parent and passes Init and Open through to it. Close,
 * ForceClosed and UpdateSelectable pass through to the loaded view and destroy the instance once
 * it has closed. If the load yields no BaseView, the caller's open callback still runs and the
 * context opens the fallback view instead.
 */
using System;
using Norvonor.AssetManagement;
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    /// <summary>
    /// Implementation of base view that loads a gameobject with baseview component from an asset bundle.
    /// This doesn't unload the asset bundle.
    /// </summary>
    public class AssetBundleView : BaseView
    {
        [SerializeField]
        string _key;

        [SerializeField]
        string _assetBundleName;

        [SerializeField]
        string _viewAssetName;

        [SerializeField]
        GameObject _containerRoot;

        [SerializeField]
        Transform _loadedViewParent;

        [KeyedStringDropdown(typeof(BaseView))]
        [SerializeField]
        string _viewToLoadOnFail;

        [SerializeField]
        BaseAction _onBackButton;

        /// <summary>
        /// Set only in Init and passed on to the loaded view, so Init must run before Open.
        /// </summary>
        BaseViewContext _context;

        /// <summary>
        /// The BaseView on the current prefab instance, or null before the first successful load.
        /// </summary>
        BaseView _loadedView;

        public override BaseViewContext Context
        {
            get
            {
                return _context;
            }
        }

        public override BaseViewSelectable StartSelectable
        {
            get
            {
                // Before a load there is no selectable to offer, so callers get null.
                if (_loadedView == null)
                {
                    return null;
                }

                return _loadedView.StartSelectable;
            }
        }

        public override string Key
        {
            get
            {
                return _key;
            }
        }

        public override void Init(BaseViewContext context)
        {
            _context = context;
            // The container stays hidden until Open, so the view takes up nothing on screen before
            // it is shown.
            _containerRoot.SetActive(false);
        }
        
        public override void Open(Action onOpen)
        {
            _containerRoot.SetActive(true);
            
            // Loads synchronously, so the returned object is usable right away.
            GameObject prefab = AssetBundleManager.LoadObjectFromAssetBundle<GameObject>(_assetBundleName, _viewAssetName);
            if(prefab != null)
            {
                prefab = GameObject.Instantiate(prefab);
                _loadedView = prefab.GetComponent<BaseView>();
            }

            // A failed load or a prefab with no BaseView lands here; onOpen is still invoked so
            // the caller is not left waiting, and then the fallback view is requested.
            if (_loadedView == null)
            {
                onOpen?.Invoke();
                OnAssetBundleLoadFailed();
                return;
            }

            _loadedView.gameObject.SetActive(true);
            // Init runs before the object is parented and Open is called, so the loaded view has
            // its context by the time it opens.
            _loadedView.Init(_context);
            _loadedView.transform.SetParent(_loadedViewParent);
            _loadedView.transform.localPosition = Vector3.zero;

            // Anchors 0..1 with a zero size delta stretch the RectTransform to fill its parent;
            // this needs a RectTransform on the prefab root.
            RectTransform rt = _loadedView.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;

            _loadedView.transform.localScale = Vector3.one;

            _loadedView.Open(onOpen);
        }

        public override void Close(Action onClose)
        {
            if(_loadedView != null)
            {
                // The container is hidden and the instance destroyed only inside the loaded view's
                // close callback, so any closing animation it runs can finish first.
                _loadedView.Close(() =>
                {
                    _containerRoot.SetActive(false);
                    onClose?.Invoke();
                    LoadedViewClosed();
                });
            }
            else
            {
                // With nothing loaded, the container is hidden and the caller notified right away.
                _containerRoot.SetActive(false);
                onClose?.Invoke();
            }
        }

        /// <summary>
        /// Destroys the instance; a later Open instantiates a fresh one from the bundle.
        /// </summary>
        private void LoadedViewClosed()
        {
            GameObject.Destroy(_loadedView.gameObject);
        }
        public override bool OnBackButton()
        {
            if (_onBackButton != null)
            {
                _onBackButton.DoAction();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips the loaded view's normal close path, force-closing it and destroying it at once;
        /// the container's active state is left as it is.
        /// </summary>
        public override void ForceClosed()
        {
            if(_loadedView != null)
            {
                _loadedView.ForceClosed();
                LoadedViewClosed();
            }
        }

        public override void UpdateSelectable(BaseViewSelectable newActiveSelectable)
        {
            if(_loadedView != null)
            {
                _loadedView.UpdateSelectable(newActiveSelectable);
            }
        }

        /// <summary>
        /// The fallback view key is opened through the same context, with no callback.
        /// </summary>
        void OnAssetBundleLoadFailed()
        {
            if(_context != null)
            {
                _context.OpenView(_viewToLoadOnFail);
            }
        }
    }
}
