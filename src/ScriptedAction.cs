/// <summary>
/// Base for actions tied to a time value; CompareByTime sorts them ascending, and subclasses define
/// Execute.
/// </summary>
public abstract class ScriptedAction
{
    public float time;
        
    public ScriptedAction(float time)
    {
        this.time = time;
    }

    public abstract void Execute();

    public static int CompareByTime(ScriptedAction a, ScriptedAction b)
    {
        return a.time.CompareTo(b.time);
    }
}
