// Stand-in for the TrialPay offer-wall SDK (Trialpay, TrialpayEvent): no offer is available, so firing an event only
// logs and the offer wall never opens (the events delegate is never called).
using UnityEngine;

public static class Trialpay
{
	public static void InitApp(string appKey, string sid)
	{
		Debug.Log("[TrialPay] InitApp " + sid);
	}

	public static void SetEventsDelegate(MonoBehaviour eventsDelegate)
	{
		Debug.Log("[TrialPay] SetEventsDelegate " + eventsDelegate.name);
	}
}

public class TrialpayEvent
{
	private readonly string name;

	private TrialpayEvent(string name)
	{
		this.name = name;
	}

	public static TrialpayEvent CreateEvent(string name)
	{
		return new TrialpayEvent(name);
	}

	public void Fire()
	{
		Debug.Log("[TrialPay] Fire " + name + ": no offer");
	}
}
