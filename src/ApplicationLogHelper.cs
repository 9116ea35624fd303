using UnityEngine;

/// <summary>
/// Re-raises every engine log message through one event that any number of listeners can join.
/// </summary>
public static class ApplicationLogHelper
{
	public static event Application.LogCallback logMessageReceived;

	static bool isInitialized;

	/// <summary>
	/// Subscribes once, however often it is called.
	/// </summary>
	public static void Init()
	{
		if (isInitialized)
		{
			return;
		}
		isInitialized = true;
		Application.logMessageReceived += HandleLog;
	}

	static void HandleLog(string condition, string stackTrace, LogType type)
	{
		Application.LogCallback handler = logMessageReceived;
		if (handler != null)
		{
			handler(condition, stackTrace, type);
		}
	}
}
