/*
 * While the pointer is held on the button, it invokes OnButtonAction once per frame, starting on
 * the frame of the press. Pointer up, pointer exit or disabling the component stops the repeating
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Norvonor.UI.Holdable
{
    public class HoldableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public UnityEvent OnButtonAction;

        private Coroutine m_actionCoroutine;
        
        private IEnumerator DoButtonAction()
        {
            while (true)
            {
                OnButtonAction?.Invoke();
                // Yielding 0 waits one frame before the next invocation.
                yield return 0;
            }
        }
        
        private void OnDisable()
        {
            if (m_actionCoroutine != null)
            {
                StopCoroutine(m_actionCoroutine);
                m_actionCoroutine = null;
            }
        }

        public void OnPointerDown(PointerEventData p_eventData)
        {
            // The guard keeps a second press from starting a parallel repeat loop.
            if (m_actionCoroutine == null)
                m_actionCoroutine = StartCoroutine(DoButtonAction());
        }

        public void OnPointerUp(PointerEventData p_eventData)
        {
            if (m_actionCoroutine != null)
            {
                StopCoroutine(m_actionCoroutine);
                m_actionCoroutine = null;
            }
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            if (m_actionCoroutine != null)
            {
                StopCoroutine(m_actionCoroutine);
                m_actionCoroutine = null;
            }
        }

        
    }
}
