// Stand-in for the Adjust attribution SDK (Adjust, AdjustConfig, AdjustEvent, AdjustLogLevel): start and trackEvent
// are only logged.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public static class Adjust
	{
		/// <summary>
		/// Only logs in this stub; the real start launches the native SDK with this configuration.
		/// </summary>
		public static void start(AdjustConfig adjustConfig)
		{
			Debug.Log("[Adjust] start " + adjustConfig.environment + ", log level " + adjustConfig.logLevel +
				", event buffering " + adjustConfig.eventBufferingEnabled);
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			string revenue = adjustEvent.revenue.HasValue ? " revenue " + adjustEvent.revenue.Value + " " + adjustEvent.currency : "";
			string parameters = "";
			foreach (KeyValuePair<string, string> parameter in adjustEvent.callbackParameters)
				parameters += " " + parameter.Key + "=" + parameter.Value;
			Debug.Log("[Adjust] trackEvent " + adjustEvent.eventToken + revenue + parameters);
		}
	}

	public class AdjustConfig
	{
		internal readonly AdjustEnvironment environment;
		internal AdjustLogLevel logLevel = AdjustLogLevel.Info;
		internal bool eventBufferingEnabled;

		/// <summary>
		/// The app token is dropped in this stub; the real AdjustConfig keeps it.
		/// </summary>
		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			this.logLevel = logLevel;
		}

		public void setEventBufferingEnabled(bool eventBufferingEnabled)
		{
			this.eventBufferingEnabled = eventBufferingEnabled;
		}
	}

	public class AdjustEvent
	{
		internal readonly string eventToken;
		internal double? revenue;
		internal string currency;
		internal readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void addCallbackParameter(string key, string value)
		{
			callbackParameters[key] = value;
		}
	}

	public enum AdjustLogLevel
	{
		Verbose,
		Debug,
		Info,
		Warn,
		Error,
		Assert
	}
}
