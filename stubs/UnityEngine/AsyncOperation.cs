// Stand-in for the Unity engine's AsyncOperation: a background operation a coroutine can wait for.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool finished;

        internal AsyncOperation() { }
        internal AsyncOperation(bool finished) { this.finished = finished; }

        public bool isDone { get { return finished; } }

        internal void Complete() { finished = true; }
    }
}
