// Stand-in for NGUI's EventDelegate: a callback kept in a list (onClick, onChange, onFinished...) and run by Execute.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		Callback call = obj as Callback;
		if (call != null) return call.Equals(mCallback);
		EventDelegate del = obj as EventDelegate;
		return del != null && Equals(del.mCallback, mCallback);
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

	/// <summary>Runs every delegate of the list once; one-shot ones are taken out before they run.
	/// Delegates removed by an earlier callback of the same pass do not run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] pass = list.ToArray();
		foreach (EventDelegate del in pass)
		{
			int index = list.FindIndex(d => ReferenceEquals(d, del));
			if (index < 0) continue;
			if (del.oneShot) list.RemoveAt(index);
			del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Adds the callback unless the list already holds it (then the existing entry is returned).</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate existing in list)
			if (existing.Equals(callback)) return existing;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate del)
	{
		return list != null && list.Remove(del);
	}
}
