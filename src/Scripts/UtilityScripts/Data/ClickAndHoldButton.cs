/*
 * Turns pointer presses into click or hold events. Pointer down starts a coroutine that fires
 * OnClickBegin, then fires OnButtonHold on every frame once the press has lasted more than 0.2
 * seconds. When the pointer is released or leaves the button, it fires OnButtonClick for a short
 * press or OnButtonHoldRelease for a long one. Pointer up and exit only clear the flag, and the
 * coroutine notices it on its next frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Norvonor.UI
{
    public class ClickAndHoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private bool m_interactActive = false;

        private const float CLICK_TIME = 0.2f;
        private float m_buttonTimer   = 0f;

        public UnityEvent OnClickBegin       = new UnityEvent();
        public UnityEvent OnButtonClick      = new UnityEvent();
        public UnityEvent OnButtonHold       = new UnityEvent();
        public UnityEvent OnButtonHoldRelease = new UnityEvent();
        
        
        
        private Coroutine m_actionCoroutine;
        
        private IEnumerator DoButtonAction()
        {
            m_buttonTimer = 0f;
            OnClickBegin?.Invoke();
            
            while (m_interactActive)
            {
                // Hold fires on each frame past the threshold, not once.
                if (m_buttonTimer > CLICK_TIME)
                {
                    OnButtonHold?.Invoke();
                }
                yield return 0;
                // The timer grows only after each yield, so the first loop pass always sees 0.
                m_buttonTimer += Time.deltaTime;
            }
            if (m_buttonTimer <= CLICK_TIME)
            {
                OnButtonClick?.Invoke();
            }
            else
            {
                OnButtonHoldRelease?.Invoke();
            }
            
            m_actionCoroutine = null;
        }
        
        private void OnDisable()
        {
            if (m_actionCoroutine != null)
            {
                StopCoroutine(m_actionCoroutine);
                m_actionCoroutine = null;
                m_interactActive = false;
                // Disabling during a press sends a hold release only if the threshold has passed,
                // and a short press gets no click event.
                if (m_buttonTimer > CLICK_TIME)
                {
                    OnButtonHoldRelease?.Invoke();
                }
            }
        }

        public void OnPointerDown(PointerEventData p_eventData)
        {
            // A new press is ignored while the previous one is still being finished, including the
            // frame after release.
            if (m_actionCoroutine == null)
            {
                m_interactActive = true;
                m_actionCoroutine = StartCoroutine(DoButtonAction());
            }
        }

        public void OnPointerUp(PointerEventData p_eventData)
        {
            m_interactActive = false;
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            m_interactActive = false;
        }
    }
}
