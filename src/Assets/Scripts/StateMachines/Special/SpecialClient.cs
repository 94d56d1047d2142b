/*
 * Base for special clients that run a five-state machine. Start binds this client as controller,
 * registers the Enter, ShowTime, Action, Interactive and GoOut states, and starts the machine.
 * Update ticks it every frame, and OnDestroy terminates it. Subclasses supply EntryState.
 */
using StateMachines;
using UnityEngine;

public abstract class SpecialClient : MonoBehaviour
{
    StateMachine<SpecialState, SpecialClient> _fsm = new StateMachine<SpecialState, SpecialClient>();
    // Start is called before the first frame update
    void Start()
    {
        _fsm.SetCtrl(this)
            .SetStates(new EnterState().Init(SpecialState.Enter, _fsm),
                       new ShowState().Init(SpecialState.ShowTime, _fsm),
                       new ActionState().Init(SpecialState.Action, _fsm),
                       new InteractiveState().Init(SpecialState.Interactive, _fsm),
                       new GoOutState().Init(SpecialState.GoOut, _fsm))
             .StartMachine();

    }

    // Update is called once per frame
    void Update()
    {
        _fsm.UpdateMachine();
    }

    private void OnDestroy()
    {
        _fsm.TerminateMachine();
    }
    // 入场
    public abstract void EntryState();
}
