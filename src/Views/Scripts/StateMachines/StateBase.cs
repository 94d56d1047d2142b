/*
 * One state of a StateMachine: the machine calls Start on entry, Update each tick and Finish on
 * leaving, and each of these raises its event. Overrides must call the base method to keep those
 * events firing.
 */
using System;
using UnityEngine;

namespace StateMachines
{
    public abstract class StateBase<TState, TCtrl> : IState<TState> where TState : Enum
    {
        private TState _state;
        public TState State => _state;
        private StateMachine<TState, TCtrl> _stateMachine;
        protected StateMachine<TState, TCtrl> StateMachine => _stateMachine;

        /// <summary>
        /// Returns itself for chaining, and State becomes this object's key in the machine's
        /// dictionary.
        /// </summary>
        public StateBase<TState, TCtrl> Init(TState state, StateMachine<TState, TCtrl> stateMachine)
        {
            _state = state;
            _stateMachine = stateMachine;
            return this;
        }

        public event Action OnStart;
        public event Action OnUpdate;
        public event Action OnFinish;

        public virtual void Start()
        {
            OnStart?.Invoke();
        }

        public virtual void Update()
        {
            OnUpdate?.Invoke();
        }

        public virtual void Finish()
        {
            OnFinish?.Invoke();
        }
    }
}
