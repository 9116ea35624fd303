/*
 * XML attributes holding an unexpanded base URL and an environment value.
 */
using System.Xml.Serialization;

public class MediaConfig
{
	#region Typed XML Elements

	[XmlAttribute]
	public string unexpandedBaseUrl;

	[XmlAttribute]
	public EnvironmentConfig.Environment configEnvironment;

	#endregion
}
