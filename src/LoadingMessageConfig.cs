/*
 * Loading messages read as XML from the Config/loadingMessageConfig resource; MessageSequence
 * yields their text in file order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("loadingMessages")]
public class LoadingMessageConfig
{
	public static LoadingMessageConfig Instance { get; set; }

	public static LoadingMessageConfig Load
	{
		get
		{
			TextAsset textAsset = (TextAsset)Resources.Load( "Config/loadingMessageConfig", typeof( TextAsset ) );
			return XmlHelper.ParseXml<LoadingMessageConfig>( textAsset.text, null );
		}
	}

	#region Typed XML Elements

	[XmlArray("messages")]
	[XmlArrayItem("message")]
	public List<LoadingMessage> loadingMessages;

	public class LoadingMessage
	{
		[XmlAttribute]
		public string message;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// This is an iterator, so it reads the static Instance only when enumeration begins, and every
	/// new enumeration starts again at the first message. Instance must be set by then.
	/// </summary>
	public static IEnumerable<string> MessageSequence
	{
		get
		{
			foreach ( LoadingMessageConfig.LoadingMessage lm in LoadingMessageConfig.Instance.loadingMessages )
			{
				yield return lm.message;
			}
		}
	}

	#endregion
}
