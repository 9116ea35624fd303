/*
 * A ScriptedAction that, when executed, calls the parameterless delegate it was built with.
 */
using System;
using UnityEngine;

public class FunctionAction : ScriptedAction
{
    Action func;
    
    public FunctionAction(float time, Action func)
        : base(time)
    {
        this.func = func;
    }
    
    public override void Execute()
    {
        func();
    }
}
