/*
 * Plays a coin-collect effect on a CollectMoney message or a direct Play call. It takes _count
 * pooled Fly objects, bursts them outwards from local zero, then moves them all to a target. When
 * the whole sequence ends, it returns them to the pool, raises OnCompleted and plays the
 * GatherCoin sound. The pool is built in Start, so Play must not run before Start.
 */
using System;
using System.Collections.Generic;
using Common;
using DG.Tweening;
using Game.Play;
using Sirenix.OdinInspector;
using UnityEngine;
using Utilities;

namespace UI
{
    public class CollectUI : MonoBehaviour
    {
        [SerializeField]
        [LabelText("预制体")]
        [Required]
        private Fly _fly;
        [SerializeField]
        [LabelText("目标")]
        private Transform _target;
        [SerializeField]
        [LabelText("原点")]
        private Transform _origin;
        [SerializeField]
        [LabelText("数量")]
        [Range(0, 100)]
        private int _count;

        [SerializeField]
        [LabelText("飞行时间")]
        [Range(0, 2f)]
        private float _duration = 1f;
        [SerializeField]
        [FoldoutGroup("Emission")]
        [LabelText("爆炸速度")]
        private float _emissionVelocity;
        [SerializeField]
        [FoldoutGroup("Emission")]
        [LabelText("爆炸时间")]
        private float _emissionDuration;
        [SerializeField]
        [FoldoutGroup("Emission")]
        [LabelText("是否随机旋转")]
        private bool _isRotate;

        private ComponentPool<Fly> _flyPool;

        public event Action OnCompleted;

        // Start is called before the first frame update
        private void Start()
        {
            _flyPool = new ComponentPool<Fly>(_fly, _origin, _count, PoolType.Bottomless);
            MonoSingleton<MessageCenter>.Instance.RegisterMessage(MessageType.CollectMoney, OnCollectMoney, this);
        }

        private void OnCollectMoney(Message message)
        {
            // Messages whose Data is not CollectMoneyData are ignored.
            var data = message.Data as CollectMoneyData;
            if (data != null)
            {
                Play(data.Target);
            }
        }

        [Button]
        private void Test()
        {
            MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.CollectMoney, new CollectMoneyData());
        }

        public void Play(Transform target = null)
        {
            // A null target falls back to the serialized _target. Its position is read during this
            // call, so a target that moves later is not followed.
            var tra = target != null ? target : _target;
            var seq = DOTween.Sequence();
            var emissions = new List<Tweener>();
            var closes = new List<Tweener>();
            var flys = new List<PoolEntity<Fly>>();
            for (int i = 0; i < _count; i++)
            {
                var fly = _flyPool.GetInstance();
                flys.Add(fly);
                fly.Component.transform.localPosition = Vector3.zero;
                fly.Component.transform.localRotation = _isRotate ? Quaternion.LookRotation(Vector3.forward, URandom.RandomNormalizedVector3()) : Quaternion.identity;
                // The burst ends at a URandom vector scaled by _emissionVelocity, so this value
                // sets how far the burst spreads in local units.
                var vector = URandom.RandomNormalizedVector3() * _emissionVelocity;

                var emission = fly.Component.transform.DOLocalMove(vector, _emissionDuration).SetEase(Ease.OutQuint);
                var close = fly.Component.transform.DOMove(tra.position, _duration).SetEase(Ease.Linear);

                emissions.Add(emission);
                closes.Add(close);
            }

            // Joined tweens start together, and the zero-length interval moves the join point to
            // the end of the emissions, so every close tween starts after the burst. Example:
            // _emissionDuration 0.3 and _duration 1 give a burst over 0–0.3 s and the flight over
            // 0.3–1.3 s.
            emissions.ForEach(emi => seq.Join(emi));
            seq.AppendInterval(0);

            closes.ForEach(clo => seq.Join(clo));

            seq.Play().OnComplete(() =>
            {
                Completed(flys);
            }).SetAutoKill();
        }

        private void Completed(List<PoolEntity<Fly>> flys)
        {
            flys.ForEach(fly => fly.Recover());
            OnCompleted?.Invoke();
            MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.GatherCoin, true, false);
        }
    }
}
