/*
 * Runs one current state out of a set keyed by enum value, with a controller object that the
 * states reach through StateMachine.Ctrl. It is configured by chained SetCtrl and SetStates or
 * SetEntry calls. It is then started with StartMachine, ticked with UpdateMachine and moved
 * between states with ChangeState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateMachines
{
    public class StateMachine<TState, TCtrl> where TState : Enum
    {

        private Dictionary<TState, StateBase<TState, TCtrl>> _dictionaryState = new Dictionary<TState, StateBase<TState, TCtrl>>();

        private TCtrl _ctrl;
        private StateBase<TState, TCtrl> _entry;
        private StateBase<TState, TCtrl> _now;

        private bool _isSetState;
        private bool _isSetCtrl;
        private bool _isTerminated;

        /// <summary>
        /// Every read logs each missing setup step, so StartMachine and UpdateMachine report them
        /// again each time they are refused.
        /// </summary>
        public bool IsInit
        {
            get
            {
                if (!_isSetCtrl)
                    Debug.LogError("Ctrl is not set");
                if (!_isSetState)
                    Debug.LogError("State is not set");
                if (_isTerminated)
                    Debug.Log("State Machine is Terminated");

                return _isSetCtrl && _isSetState && !_isTerminated;
            }
        }

        public TCtrl Ctrl => _ctrl;

        public StateMachine<TState, TCtrl> SetEntry(StateBase<TState, TCtrl> entry)
        {
            _entry = entry;
            _isSetState = true;
            return this;
        }

        public StateMachine<TState, TCtrl> SetCtrl(TCtrl ctrl)
        {
            _ctrl = ctrl;
            _isSetCtrl = true;
            return this;
        }

        /// <summary>
        /// An empty call changes nothing. Otherwise the first state becomes the entry unless one is
        /// already set, and a repeated State value is logged and skipped, keeping the first.
        /// </summary>
        public StateMachine<TState, TCtrl> SetStates(params StateBase<TState, TCtrl>[] states)
        {
            if (states.Length == 0) return this;
            if (_entry == null) _entry = states[0];

            foreach (var v in states)
            {
                if (_dictionaryState.ContainsKey(v.State))
                    Debug.LogError(string.Format("multiple state type -- {0}", v.State));
                else
                    _dictionaryState.Add(v.State, v);
            }
            _isSetState = true;
            return this;
        }

        public void StartMachine()
        {
            if (!IsInit) return;
            // _now stays null until this runs, so ChangeState called before it throws on Finish
            // unless isForce is set.
            _now = _entry;
            _now.Start();
        }

        public void UpdateMachine()
        {
            if (!IsInit) return;
            _now.Update();
        }

        public void TerminateMachine()
        {
            if (!IsInit) return;
            // Only this flag stops the machine; nothing clears it, and ChangeState does not check
            // it.
            _isTerminated = true;
        }

        public void ChangeState(TState state, bool isForce = false)
        {
            if (_dictionaryState.ContainsKey(state))
            {
                // isForce skips the outgoing state's Finish. An unknown state is logged and the
                // current state is kept.
                if (!isForce)
                {
                    _now.Finish();
                }
                _now = _dictionaryState[state];
                _now.Start();
            }
            else
            {
                Debug.LogError(string.Format("invalid state {0} on {1}", state, Ctrl));
            }
        }

    }

}
