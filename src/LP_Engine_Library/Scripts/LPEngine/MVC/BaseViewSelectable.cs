/*
 * Base for anything a context can select. It toggles an optional selection effect on select and
 * deselect, asks an optional connections provider for the next selectable each frame, and leaves
 * interaction to subclasses.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public abstract class BaseViewSelectable : MonoBehaviour
    {
        [SerializeField] private ConnectionsProvider _connections;
        [SerializeField] private SelectionEffectProvider _selectionEffectProvider;

        protected void Awake() 
        {
            // Every selectable starts deselected; because OnDeselect is virtual, subclass
            // overrides run here too.
            OnDeselect();
        }

        public virtual void OnViewOpened(BaseView view) { }
        public virtual bool IsSelectable() => gameObject.activeInHierarchy;

        public abstract bool OnInteract();

        public virtual void OnSelect()
        {
            if (_selectionEffectProvider != null)
            {
                _selectionEffectProvider.OnSelect();
            }
        }

        public virtual void OnDeselect()
        {
            if (_selectionEffectProvider != null)
            {
                _selectionEffectProvider.OnDeselect();
            }
        }

        public virtual bool OnSelectedUpdate(out BaseViewSelectable newSelection)
        {
            if (_connections != null)
            {
                // Passes 0 as menuNav; the shown providers read navigation from input themselves.
                return _connections.OnSelectedUpdate(0, out newSelection);
            }
            newSelection = null;
            return false;
        }
    }
}
