/*
 * Slides the object in from an offset to its resting local position over _moveDuration, then
 * punch-rotates it about z. It plays on each enable when _autoPlay is on, or from an inspector
 * button.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PopFromSide : MonoBehaviour
    {

        [SerializeField]
        [ToggleLeft]
        [LabelText("是否在Enable时自动播放")]
        private bool _autoPlay = true;

        [SerializeField]
        [LabelText("出现时间")]
        private float _moveDuration = 0.5f;
        [SerializeField]
        [LabelText("X偏移量")]
        private float _offsetX;
        [SerializeField]
        [LabelText("Y偏移量")]
        private float _offsetY;
        [SerializeField]
        [LabelText("晃动时间")]
        private float _shakeDuration;
        [SerializeField]
        [LabelText("晃动幅度")]
        [Range(0, 180)]
        private float _shakeMagnitude;

        private Vector3 _origin;
        private Sequence _seq;

        private void Awake()
        {
            // The resting position is taken once in Awake, and each Play returns the object here.
            _origin = transform.localPosition;
        }

        private void OnEnable()
        {
            if (_autoPlay)
                Play();
        }

        [Button]
        [LabelText("测试")]
        public void Play()
        {
            //上一次还没播完的先播完结束，免得两段动画抢同一个Transform
            _seq?.Kill(true);
            // Example: resting at (0, 0, 0) with _offsetX -300 and _offsetY 0, the object starts
            // at (-300, 0, 0).
            transform.localPosition = new Vector3(_origin.x + _offsetX, _origin.y + _offsetY, _origin.z);

            var seq = _seq = DOTween.Sequence();
            seq.Append(transform.DOLocalMove(_origin, _moveDuration));
            // Runs after the slide; 10 is the vibrato and 1 the elasticity of the punch.
            seq.Append(transform.DOPunchRotation(new Vector3(0, 0, _shakeMagnitude), _shakeDuration, 10, 1).SetEase(Ease.Linear));
        }

    }
}
