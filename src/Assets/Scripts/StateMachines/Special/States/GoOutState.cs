/*
 * GoOut state of the special-client machine; each lifecycle hook just calls the StateBase version.
 */
using UnityEngine;
using StateMachines;

public class GoOutState : StateBase<SpecialState, SpecialClient>
{
    public override void Finish()
    {
        base.Finish();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
}
