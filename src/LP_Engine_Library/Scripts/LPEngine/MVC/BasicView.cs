/*
 * A view shown by enabling one root object, with its work done synchronously. Open and Close
 * switch the root, call the context's callback at once, and then run the optional opened or closed
 * action. It also supplies the start selectable, back-button handling and selection updates
 * through optional providers and actions.
 */
using System;
using UnityEngine;
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.MVC
{
    public class BasicView : BaseView
    {
        [SerializeField] private string _key;
        [SerializeField] private GameObject _root;

        [SerializeField] private BaseStartSelectableProvider _startSelectableProvider;
        [SerializeField] private BaseAction _onBackButton;

        [SerializeField] private BaseAction _onViewOpened;
        [SerializeField] private BaseAction _onViewClosed;

        private BaseViewContext _context;
        private BaseViewSelectable _activeSelectable;

        public override BaseViewContext Context => _context;
        public override BaseViewSelectable StartSelectable => _startSelectableProvider != null ? _startSelectableProvider.StartSelectable : null;
        public override string Key => _key;

        public override void Init(BaseViewContext context)
        {
            _context = context;
            // Views start hidden until the context opens them.
            _root.SetActive(false);
        }

        public override void Open(Action onOpen)
        {
            _root.SetActive(true);
            // The context's completion callback runs before the selectables and the opened action
            // are notified, so the context already treats this view as active when they run.
            onOpen?.Invoke();

            // GetComponentsInChildren skips inactive objects by default, so only selectables
            // active under the now-visible root receive OnViewOpened.
            BaseViewSelectable[] selectables = GetComponentsInChildren<BaseViewSelectable>();
            for (int i = 0; i < selectables.Length; i++)
            {
                selectables[i].OnViewOpened(this);
            }

            if (_onViewOpened != null)
            {
                _onViewOpened.DoAction();
            }
        }

        public override void Close(Action onClose)
        {
            _root.SetActive(false);
            // In BaseViewContext this callback opens the next view, so the closed action below
            // runs after the next view has opened.
            onClose?.Invoke();

            if (_onViewClosed != null)
            {
                _onViewClosed.DoAction();
            }
        }

        public override bool OnBackButton()
        {
            // Returns true only when an action is assigned, which is what lets the context play
            // the cancel sound.
            if (_onBackButton != null)
            {
                _onBackButton.DoAction();
                return true;
            }
            return false;
        }

        public override void ForceClosed()
        {
            // Hides the root without invoking callbacks or the closed action.
            _root.SetActive(false);
        }

        public override void UpdateSelectable(BaseViewSelectable newActiveSelectable)
        {
            if (_startSelectableProvider != null)
            {
                _startSelectableProvider.OnSelectableUpdated(newActiveSelectable);
            }
        }
    }
}
