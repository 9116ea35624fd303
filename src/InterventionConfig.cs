using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Rules read from XML, each pairing a message with game conditions; nullable attributes can be
/// left out of a rule.
/// </summary>
[XmlRoot("interventionConfig")]
public class InterventionConfig
{
	public static InterventionConfig Instance { get; set; }

	public static InterventionConfig Load
	{
		get
		{
			TextAsset textAsset = (TextAsset)Resources.Load( "Config/interventionConfig", typeof( TextAsset ) );
			return XmlHelper.ParseXml<InterventionConfig>( textAsset.text, null );
		}
	}

	#region Typed XML Elements

	[XmlArray("interventionRules")]
	[XmlArrayItem("interventionRule")]
	public List<InterventionRule> interventionRules;

	public class InterventionRule
	{
		[XmlAttribute]
		public string message;

		public class ScoreDifferential
		{
			[XmlAttribute]
			public int lowerBound;

			[XmlAttribute]
			public int upperBound;
		}

		[XmlElement]
		public ScoreDifferential scoreDifferential;

		[XmlAttribute]
		public int inning;

		/// <summary>
		/// Null when the attribute is absent, unlike inning and isHomerunMeterFull, which default
		/// to 0 and false.
		/// </summary>
		[XmlIgnore]
		public int? outs;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("outs")]
		public string outsText { get { return outs.HasValue ? XmlConvert.ToString(outs.Value) : null; } set { outs = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value); } }

		[XmlIgnore]
		public bool? runnerOnFirst;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("runnerOnFirst")]
		public string runnerOnFirstText { get { return runnerOnFirst.HasValue ? XmlConvert.ToString(runnerOnFirst.Value) : null; } set { runnerOnFirst = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }

		[XmlIgnore]
		public bool? runnerOnSecond;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("runnerOnSecond")]
		public string runnerOnSecondText { get { return runnerOnSecond.HasValue ? XmlConvert.ToString(runnerOnSecond.Value) : null; } set { runnerOnSecond = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }

		[XmlIgnore]
		public bool? runnerOnThird;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("runnerOnThird")]
		public string runnerOnThirdText { get { return runnerOnThird.HasValue ? XmlConvert.ToString(runnerOnThird.Value) : null; } set { runnerOnThird = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }

		[XmlAttribute]
		public bool isHomerunMeterFull;

		[XmlIgnore]
		public bool? isBatterHot;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("isBatterHot")]
		public string isBatterHotText { get { return isBatterHot.HasValue ? XmlConvert.ToString(isBatterHot.Value) : null; } set { isBatterHot = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }

		[XmlIgnore]
		public bool? isBatterCold;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("isBatterCold")]
		public string isBatterColdText { get { return isBatterCold.HasValue ? XmlConvert.ToString(isBatterCold.Value) : null; } set { isBatterCold = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }

		[XmlIgnore]
		public bool? hasPinchHitters;

		// XmlSerializer reads no nullable attribute, so the attribute goes through its text.
		[XmlAttribute("hasPinchHitters")]
		public string hasPinchHittersText { get { return hasPinchHitters.HasValue ? XmlConvert.ToString(hasPinchHitters.Value) : null; } set { hasPinchHitters = string.IsNullOrEmpty(value) ? (bool?)null : XmlConvert.ToBoolean(value); } }
	}

	#endregion
}
