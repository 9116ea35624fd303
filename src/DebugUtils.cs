using System;
using UnityEngine;
using System.Reflection;
using System.Runtime.CompilerServices;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class DebugUtils
{
	public enum LogLevel
	{
		Info,
		Warning,
		Error,
	}
	delegate void LogFunc(object message);

	public DebugUtils()
	{
	}
	
	public static bool isDebugVersion
	{
		get
		{
			return IsCompiledWithDebug();
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void Log(object message)
	{
		Debug.Log(message);
	}
	
	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}
	
	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void Log(LogLevel level, object message)
	{
		GetUnityLogFunc(level)(message);
	}

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static string GetCallingMethodName(int offset = 2)
    {
        StackTrace stackTrace = new System.Diagnostics.StackTrace();           // get call stack
		StackFrame stackFrame = stackTrace.GetFrame(offset);                  // get calling method name
		return string.Format("{0}.{1}", stackFrame.GetMethod().DeclaringType.FullName, stackFrame.GetMethod().Name);
    }

    public static void LogHandledException (Exception e, LogLevel logLevel)
    {
    }
	
	static LogFunc GetUnityLogFunc(LogLevel logLevel)
	{
		switch (logLevel)
		{
		case LogLevel.Info:
		default:
			return Debug.Log;
		case LogLevel.Warning:
			return Debug.LogWarning;
		case LogLevel.Error:
			return Debug.LogError;
		}
	}

	static bool IsCompiledWithDebug()
	{
#if DEBUG
		return true;
#else
		return false;
#endif
	}
}
