/*
 * Press-feedback button built on CustomButton: entering tints the graphic, pressing tints it and
 * shrinks it with a DOTween scale tween, and releasing or leaving restores colour and scale. The
 * public events fire from these tweens' completion callbacks rather than from the raw pointer
 * events. The exceptions are OnMouse, which fires at once on enter, and OnClicked when
 * _isCallAfterAnima is off. All colour changes are skipped when _isColorCtrl is false.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [AddComponentMenu("UI/AnimationButton")]
    public class AnimationButton : CustomButton
    {
        [SerializeField]
        [ToggleLeft]
        [LabelText("是否控制颜色")]
        private bool _isColorCtrl = true;

        [SerializeField]
        [ShowIf("_isColorCtrl", true)]
        private Color _nomal = Color.white;

        [SerializeField]
        [ShowIf("_isColorCtrl", true)]
        private Color _enter = Color.white;

        [SerializeField]
        [ShowIf("_isColorCtrl", true)]
        private Color _down = Color.grey;

        [SerializeField]
        [Range(0.5f, 1.5f)]
        [LabelText("缩放大小")]
        [FoldoutGroup("动画")]
        private float _scale = 1;

        [SerializeField]
        [LabelText("动画曲线类型")]
        [FoldoutGroup("动画")]
        private Ease _easeType = Ease.Linear;

        [SerializeField]
        [Range(0f, 0.5f)]
        [LabelText("按下动画时间")]
        [FoldoutGroup("动画")]
        private float _pdDuration = 0.1f;

        [SerializeField]
        [Range(0f, 0.5f)]
        [LabelText("抬起动画时间")]
        [FoldoutGroup("动画")]
        private float _puDuration = 0.1f;

        [SerializeField]
        [ToggleLeft]
        [LabelText("是否动画完成后执行事件")]
        [FoldoutGroup("动画")]
        private bool _isCallAfterAnima = true;

        public override event Action<UnityEngine.EventSystems.PointerEventData> OnClicked;
        public override event Action<UnityEngine.EventSystems.PointerEventData> OnMouse;
        public override event Action<UnityEngine.EventSystems.PointerEventData> OnMouseDown;
        public override event Action<UnityEngine.EventSystems.PointerEventData> OnMouseExit;

        /// <summary>
        /// Resting scale to return to; every restore falls back to Vector3.one while this has no
        /// value.
        /// </summary>
        private Vector3? _normalScale;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, capturing the
        /// graphic's current scale as the resting one.
        /// </summary>
        protected override void Reset()
        {
            _normalScale = _graphic.transform.localScale;
        }

        protected override void PointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_isColorCtrl) _graphic.color = _enter;
            OnMouse?.Invoke(eventData);
        }

        protected override void PointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_isColorCtrl) _graphic.color = _down;
            // Shrinks to (_scale, _scale, 1), keeping z at 1. With _scale 0.9 and _pdDuration 0.1,
            // the graphic reaches 0.9 after 0.1 s and only then raises OnMouseDown.
            _graphic.transform.DOScale(new Vector3(_scale, _scale, 1), _pdDuration).OnComplete(() =>
            {
                OnMouseDown?.Invoke(eventData);
            }).SetEase(_easeType).SetAutoKill();
        }

        protected override void PointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The base class clears _isButtonDown only after this call, so a release that follows
            // a press on this button still passes this check.
            if (!_isOnButton && !_isButtonDown)
                return;

            // With _isCallAfterAnima off, the click fires at once and the graphic snaps back with
            // no release tween.
            if (!_isCallAfterAnima)
            {
                OnClicked?.Invoke(eventData);
                ResetGraphic();
            }
            else
            {
                if (_isColorCtrl) _graphic.color = _nomal;
                _graphic.transform.DOScale((_normalScale.HasValue ? _normalScale.Value : Vector3.one), _puDuration).OnComplete(() =>
                {
                    OnClicked?.Invoke(eventData);
                }).SetEase(_easeType).SetAutoKill();
            }
        }

        protected override void PointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (!_isOnButton)
                return;

            if (_isColorCtrl) _graphic.color = _nomal;
            // Leaving also uses the release duration, and OnMouseExit waits for the scale-back
            // tween.
            _graphic.transform.DOScale((_normalScale.HasValue ? _normalScale.Value : Vector3.one), _puDuration).OnComplete(() =>
            {
                OnMouseExit?.Invoke(eventData);
            }).SetEase(_easeType).SetAutoKill();
        }

        /// <summary>
        /// Puts scale and colour straight back to rest when the component is disabled.
        /// </summary>
        private void OnDisable()
        {
            ResetGraphic();
        }

        private void ResetGraphic()
        {
            _graphic.transform.localScale = (_normalScale.HasValue ? _normalScale.Value : Vector3.one);
            if (_isColorCtrl) _graphic.color = _nomal;
        }

    }
}
