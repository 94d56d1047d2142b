/*
 * Base for pointer-driven buttons: it implements the EventSystems handler interfaces, updates two
 * flags and forwards each event to an abstract hook, leaving events and visuals to subclasses.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Image))]
    public abstract class CustomButton : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {

        [SerializeField]
        protected Graphic _graphic;

        /// <summary>
        /// Set on enter or down, and cleared after exit.
        /// </summary>
        protected bool _isOnButton;
        /// <summary>
        /// Set on down, and cleared after up or exit.
        /// </summary>
        protected bool _isButtonDown;

        public abstract event Action<PointerEventData> OnClicked;
        public abstract event Action<PointerEventData> OnMouse;
        public abstract event Action<PointerEventData> OnMouseDown;
        public abstract event Action<PointerEventData> OnMouseExit;

        protected abstract void PointerEnter(PointerEventData eventData);
        protected abstract void PointerDown(PointerEventData eventData);
        protected abstract void PointerUp(PointerEventData eventData);
        protected abstract void PointerExit(PointerEventData eventData);

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isOnButton = true;
            PointerEnter(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isOnButton = true;
            _isButtonDown = true;
            PointerDown(eventData);
        }

        /// <summary>
        /// Flags are cleared after the hook runs, so PointerUp and PointerExit still see the state
        /// of the gesture they end.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUp(eventData);
            _isButtonDown = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            PointerExit(eventData);
            _isButtonDown = false;
            _isOnButton = false;
        }

        /// <summary>
        /// Unity calls this in the editor when the component is added or reset, and subclasses
        /// override it to set defaults.
        /// </summary>
        protected virtual void Reset() { }
    }
}
