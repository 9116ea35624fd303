/*
 * Runs commands as components on their own GameObjects, nested under a shared root or under a
 * parent command. Each command moves through a private state machine: Initial, Running, Suspended
 * and back, then Exited and Destroyed. Run starts a coroutine that steps the subclass's
 * RunInternal only while the command is Running, and calls Exit when RunInternal finishes. Exit
 * raises OnComplete and releases the command's Blocker, an enumerator that another coroutine can
 * yield on to wait for the command. Init must run before any call that falls back to commandRoot:
 * Create or Reparent with a null parent, and KillAll.
 */
using System.Collections;
using UnityEngine;


public class BaseCommand : MonoBehaviour
{
	/// <summary>
	/// Shared parent for top-level commands; Init gives it a DontDestroyOnLoad component.
	/// </summary>
	public static GameObject commandRoot;

	private State state;
	/// <summary>
	/// Created lazily by GetBlocker; every caller that waits on this command shares this one
	/// instance.
	/// </summary>
	private Blocker blocker;


	public BaseCommand parent
	{
		get
		{
			// Reads the BaseCommand on the transform's parent GameObject, so it is null when that
			// parent holds none.
			return transform.parent.GetComponent<BaseCommand>();
		}
	}

	public bool isSuspended
	{
		get
		{
			return state == State.Suspended;
		}
	}

	public bool isInputLocked { get; private set; }

	public event System.Action<BaseCommand> OnComplete = (a) => { };


	public static void Init()
	{
		commandRoot = new GameObject("Command Root");
		commandRoot.AddComponent<DontDestroyOnLoad>();
	}

	/// <summary>
	/// Searches startObject and its active descendants and returns the first command whose runtime
	/// type is exactly T; subclasses of T do not match.
	/// </summary>
	public static T FindCommand<T>(GameObject startObject) where T : BaseCommand
	{
		if (startObject == null)
		{
			return null;
		}

		BaseCommand[] components = startObject.GetComponentsInChildren<BaseCommand>();
		foreach (BaseCommand command in components)
		{
			if (command != null && command.GetType() == typeof(T))
			{
				return (T)System.Convert.ChangeType(command, typeof(T));
			}
		}

		return null;
	}

	/// <summary>
	/// Matches the short type name without namespace, so same-named classes from different
	/// namespaces cannot be told apart here.
	/// </summary>
	public static BaseCommand FindCommand(GameObject startObject, string typeName)
	{
		if (startObject == null)
		{
			return null;
		}

		BaseCommand[] components = startObject.GetComponentsInChildren<BaseCommand>();
		foreach (BaseCommand command in components)
		{
			if (command != null && command.GetType().Name == typeName)
			{
				return command;
			}
		}

		return null;
	}

	/// <summary>
	/// Destroys each top-level command's GameObject directly, bypassing Exit, so no OnComplete is
	/// raised; child commands go with their parents.
	/// </summary>
	public static void KillAll()
	{
		foreach (Transform child in commandRoot.transform)
		{
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Builds a GameObject named after T under parent, or under commandRoot when parent is null,
	/// then adds T; the command stays in Initial and does nothing until Run.
	/// </summary>
	protected static T Create<T>(BaseCommand parent) where T : BaseCommand
	{
		System.Type type = typeof(T);

		GameObject commandObject = new GameObject(type.Name);
		commandObject.transform.parent = parent != null ? parent.transform : commandRoot.transform;

		return commandObject.AddComponent<T>();
	}

	public virtual void Reparent(BaseCommand parent)
	{
		transform.parent = parent != null ? parent.transform : commandRoot.transform;
	}

	public void Run()
	{
		// Valid only from Initial, so a command runs at most once; from any other state it logs a
		// warning and changes nothing.
		if (state == State.Initial)
		{
			Log("Running command: " + gameObject.name);
			state = State.Running;
			OnRun();
		}
		else
		{
			HandleInvalidOperation("Run");
		}
	}

	/// <summary>
	/// Meant to be yielded from a coroutine: the returned Blocker keeps the caller waiting until
	/// this command exits.
	/// </summary>
	public virtual IEnumerator RunAndWait()
	{
		Run();
		return GetBlocker();
	}

	public void Suspend()
	{
		if (state == State.Running)
		{
			state = State.Suspended;
			OnSuspend();
		}
		else
		{
			HandleInvalidOperation("Suspend");
		}
	}

	public void Resume()
	{
		if (state == State.Suspended)
		{
			state = State.Running;
			OnResume();
		}
		else
		{
			HandleInvalidOperation("Resume");
		}
	}

	public void LockInput()
	{
		// Idempotent: OnLockInput fires only on an actual change, so repeated LockInput calls lock
		// once.
		if (!isInputLocked)
		{
			isInputLocked = true;
			OnLockInput();
		}
	}

	public void UnlockInput()
	{
		if (isInputLocked)
		{
			isInputLocked = false;
			OnUnlockInput();
		}
	}

	public void SetLockInput(bool isLocked)
	{
		if (isLocked)
		{
			LockInput();
		}
		else
		{
			UnlockInput();
		}
	}

	public void NotifyComplete()
	{
		Exit();
	}

	public void Exit()
	{
		// this == null uses Unity's overloaded equality and catches a command whose object was
		// already destroyed.
		if (this == null || gameObject == null)
		{
			HandleInvalidOperation("Exit");
		}
		else if (state == State.Running || state == State.Suspended)
		{
			// State becomes Exited before OnExit runs, then the blocker is released so waiters
			// resume, then OnComplete fires; a second Exit finds Exited and only logs a warning.
			Log("Exiting command: " + gameObject.name);
			state = State.Exited;
			OnExit();
			UpdateBlocker();

			if (OnComplete != null)
			{
				OnComplete(this);
			}
		}
		else
		{
			HandleInvalidOperation("Exit");
		}
	}

	public virtual void Destroy()
	{
		// Marking Destroyed first makes a second call a no-op; Destroy(gameObject) is
		// UnityEngine.Object.Destroy, which removes the object at the end of the frame.
		if (state != State.Destroyed)
		{
			state = State.Destroyed;
			Destroy(gameObject);
		}
	}

	public IEnumerator Wait()
	{
		return GetBlocker();
	}


	protected virtual void OnRun() 
	{
		// ExitDecorator sits inside SuspendDecorator, so RunInternal is only stepped while
		// Running, and Exit is called from within that gated step when RunInternal ends.
		StartCoroutine(RunWithSuspend(RunWithExit(RunInternal())));
	}

	/// <summary>
	/// Override with the command's work; the default finishes at once, so a plain command exits on
	/// its first coroutine step.
	/// </summary>
	protected virtual IEnumerator RunInternal()
	{
		yield break;
	}

	protected virtual void OnSuspend()
	{
	}

	protected virtual void OnResume()
	{
	}

	protected virtual void OnExit()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	protected virtual void OnLockInput()
	{
		SetLockInputInternal(true);
	}

	protected virtual void OnUnlockInput()
	{
		SetLockInputInternal(false);
	}

	/// <summary>
	/// Subclasses that support input locking override this; the default only warns.
	/// </summary>
	protected virtual void SetLockInputInternal(bool isLocked)
	{
		DebugUtils.LogWarning("Locking not implemented for class " + GetType().Name);
	}

	protected Coroutine StartCoroutineWithSuspend(IEnumerator target)
	{
		return StartCoroutine(RunWithSuspend(target));
	}

	protected IEnumerator RunWithSuspend(IEnumerator target)
	{
		return new SuspendDecorator(this, target);
	}

	protected IEnumerator RunWithExit(IEnumerator target)
	{
		return new ExitDecorator(this, target);
	}

	protected void SuspendChildCommands()
	{
		foreach (Transform child in transform)
		{
			BaseCommand command = child.GetComponent<BaseCommand>();
		
			// Only direct children that are Running are suspended; filtering by state avoids the
			// warnings Suspend would log.
			if (command != null && command.state == State.Running)
			{
				command.Suspend();
			}
		}
	}

	protected void ResumeChildCommands()
	{
		foreach (Transform child in transform)
		{
			BaseCommand command = child.GetComponent<BaseCommand>();
			
			if (command != null && command.state == State.Suspended)
			{
				command.Resume();
			}
		}
	}

	protected static void SuspendMany(params BaseCommand[] commands)
	{
		foreach (BaseCommand command in commands)
		{
			// Null entries and commands that are not Running are skipped.
			if (command != null && command.state == State.Running)
			{
				command.Suspend();
			}
		}
	}

	protected static void ResumeMany(params BaseCommand[] commands)
	{
		foreach (BaseCommand command in commands)
		{
			if (command != null && command.state == State.Suspended)
			{
				command.Resume();
			}
		}
	}

	protected static void LockInputMany(params BaseCommand[] commands)
	{
		foreach (BaseCommand command in commands)
		{
			if (command != null && !command.isInputLocked)
			{
				command.LockInput();
			}
		}
	}

	protected static void UnlockInputMany(params BaseCommand[] commands)
	{
		foreach (BaseCommand command in commands)
		{
			if (command != null && command.isInputLocked)
			{
				command.UnlockInput();
			}
		}
	}

	protected static void SetLockInputMany(bool locked, params BaseCommand[] commands)
	{
		if (locked)
		{
			LockInputMany(commands);
		}
		else
		{
			UnlockInputMany(commands);
		}
	}


	private Blocker GetBlocker()
	{
		if (blocker == null)
		{
			blocker = new Blocker();
			// Syncs the new blocker with the current state at once, so waiting on a command that
			// has already exited does not block.
			UpdateBlocker();
		}
		return blocker;
	}

	private void UpdateBlocker()
	{
		if (blocker != null)
		{
			// Blocked through Initial, Running and Suspended; released by Exited or Destroyed.
			blocker.isBlocked = state == State.Initial || state == State.Running || state == State.Suspended;
		}
	}

	private void HandleInvalidOperation(string operation)
	{
		// Logs rather than throws, so out-of-order calls are tolerated.
		DebugUtils.LogWarning(string.Format("{0}: invalid operation: {1} in state {2}", GetType().Name, operation, state));
	}

	private void Log(string s)
	{
	}


	private enum State
	{
		Initial,
		Running,
		Suspended,
		Exited,
		Destroyed,
	}

	/// <summary>
	/// Wraps a coroutine body so that it advances only while the command is Running.
	/// </summary>
	private class SuspendDecorator : IEnumerator
	{
		private BaseCommand command;
		private IEnumerator target;
		private bool isValid = true;

		public SuspendDecorator(BaseCommand command, IEnumerator target)
		{
			this.command = command;
			this.target = target;
		}
		
		public object Current { get; private set; }

		public bool MoveNext()
		{
			if (command.state == State.Running)
			{
				isValid = target.MoveNext();
				if (isValid)
				{
					Current = target.Current;
				}
				return isValid;
			}
			else
			{
				// When the command is not Running, this yields null, which waits a frame without
				// stepping target. It returns the last isValid, so the coroutine stays alive until
				// target has ended.
				Current = null;
				return isValid;
			}
		}
		
		public void Reset()
		{
			throw new System.NotImplementedException("IEnumerator.Reset is not supported");
		}
	}

	/// <summary>
	/// Calls Exit on the command as soon as the wrapped enumerator reports that it has finished.
	/// </summary>
	public class ExitDecorator : IEnumerator
	{
		private BaseCommand command;
		private IEnumerator target;

		public ExitDecorator(BaseCommand command, IEnumerator target)
		{
			this.command = command;
			this.target = target;
		}

		public object Current
		{
			get { return target.Current; }
		}

		public bool MoveNext()
		{
			bool b = target.MoveNext();
			if (!b)
			{
				command.Exit();
			}
			return b;
		}

		public void Reset()
		{
			target.Reset();
		}
	}

	/// <summary>
	/// MoveNext returns isBlocked with a null Current, so a coroutine yielding this checks again
	/// every frame until the command exits.
	/// </summary>
	public class Blocker : IEnumerator
	{
		public bool isBlocked;

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return isBlocked;
		}

		public void Reset() { }
	}
}
