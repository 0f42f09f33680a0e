/*
 * Opens a view by key in a view context and can chain another action once that view reports it has
 * opened.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public class OpenViewAction : BaseAction
    {
        [KeyedStringDropdown(typeof(BaseView))]
        [SerializeField]
        string _key;

        [Header("Optional:")]
        [SerializeField]
        BaseViewContext _context;

        [SerializeField]
        BaseAction _onViewOpened;

        public override void DoAction()
        {
            // With no context assigned, the nearest BaseViewContext on this object or a parent is
            // looked up and cached in the field, so later calls skip the search.
            if(_context == null)
            {
                _context = gameObject.GetComponentInParent<BaseViewContext>();
            }

            if (_context != null)
            {
                _context.OpenView(_key, OnViewOpened);
            }
        }

        /// <summary>
        /// Passed to OpenView as the opened callback, so the follow-up action runs only when the
        /// context reports the view open.
        /// </summary>
        void OnViewOpened()
        {
            if(_onViewOpened != null)
            {
                _onViewOpened.DoAction();
            }
        }
    }
}
