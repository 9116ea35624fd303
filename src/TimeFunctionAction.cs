/*
 * A ScriptedAction whose Execute passes its own time to the stored delegate; time 1.5 calls
 * func(1.5).
 */
using System;

public class TimeFunctionAction : ScriptedAction
{
    Action<float> func;
    
    public TimeFunctionAction(float time, Action<float> func)
        : base(time)
    {
        this.func = func;
    }

    public override void Execute()
    {
        func(time);
    }
}
