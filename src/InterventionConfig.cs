using System.Collections.Generic;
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
		[XmlAttribute]
		public int? outs;

		[XmlAttribute]
		public bool? runnerOnFirst;

		[XmlAttribute]
		public bool? runnerOnSecond;

		[XmlAttribute]
		public bool? runnerOnThird;

		[XmlAttribute]
		public bool isHomerunMeterFull;

		[XmlAttribute]
		public bool? isBatterHot;

		[XmlAttribute]
		public bool? isBatterCold;

		[XmlAttribute]
		public bool? hasPinchHitters;
	}

	#endregion
}
