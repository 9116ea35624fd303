/*
 * XML-mapped version check: the root's updateType, updateUrl and epoch attributes fill these
 * fields.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("versionConfig")]
public class VersionConfig
{
	public enum UpdateType
	{
		None,
		Optional,
		Mandatory
	}

	[XmlAttribute("updateType")]
	public UpdateType updateType;

	[XmlAttribute("updateUrl")]
	public String updateUrl;

	[XmlAttribute("epoch")]
	public String epoch;
}
