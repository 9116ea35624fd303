// Stand-in for the Crittercism crash-reporting SDK (CrittercismAndroid, CrittercismIOS, CrittercismConfig): calls are
// only logged.
using System;
using UnityEngine;

public static class CrittercismAndroid
{
	/// <summary>
	/// Only logs in this stub, and the config is ignored; the real Init starts crash reporting.
	/// </summary>
	public static void Init(string appId, CrittercismConfig config)
	{
		Debug.Log("[Crittercism] Init " + appId);
	}

	public static void LeaveBreadcrumb(string breadcrumb)
	{
		Debug.Log("[Crittercism] LeaveBreadcrumb " + breadcrumb);
	}

	public static void LogHandledException(Exception e)
	{
		Debug.Log("[Crittercism] LogHandledException " + e.GetType().Name + ": " + e.Message);
	}

	public static void SetUsername(string username)
	{
		Debug.Log("[Crittercism] SetUsername " + username);
	}
}

public static class CrittercismIOS
{
	public static void LeaveBreadcrumb(string breadcrumb)
	{
		Debug.Log("[Crittercism] LeaveBreadcrumb " + breadcrumb);
	}

	public static void SetUsername(string username)
	{
		Debug.Log("[Crittercism] SetUsername " + username);
	}
}

public class CrittercismConfig
{
	private string customVersionName;

	public void SetCustomVersionName(string customVersionName)
	{
		this.customVersionName = customVersionName;
	}
}
