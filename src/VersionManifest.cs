/*
 * Picks a version for a URL from an XML manifest and rewrites the URL in either query form or path
 * form.
 */
using System.Xml.Serialization;

[XmlRoot("manifest")]
public class VersionManifest
{
	public enum Mode
	{
		[XmlEnum("query")]	Query,
		[XmlEnum("path")]	Path,
	}

	[XmlAttribute]	public Mode mode;
	[XmlAttribute]	public string pathPrefix;
	[XmlElement("file")]	public File[] files = new File[]{};

	public class File
	{
		[XmlAttribute]	public string url;
		[XmlAttribute]	public string version;
	}

	public string GetVersion(string url)
	{
		string version = null;
		int longest = -1;
		foreach(var file in files)
		{
			// Only the input URL is lowercased, so manifest URLs must be lowercase to match. The
			// longest matching prefix wins, and a later entry wins a tie.
			if(url.ToLower().StartsWith(file.url) && file.url.Length >= longest)
			{
				version = file.version;
				longest = file.url.Length;
			}
		}
		return version;
	}

	public string GetVersionUrl(string url)
	{
		var version = GetVersion(url);
		return version != null ? GetVersionUrl(url, version) : url;
	}

	public string GetVersionUrl(string url, string version)
	{
		switch(mode)
		{
			case Mode.Query:	return GetQueryVersionUrl(url, version);
			case Mode.Path:
			default:			return GetPathVersionUrl(url, version);
		}
	}

	public string GetQueryVersionUrl(string url, string version)
	{
		return string.Format("{0}?version={1}", url, version);
	}

	public string GetPathVersionUrl(string url, string version)
	{
		// Example: pathPrefix /cdn/, version 7 and url a.png give cdn/7/a.png.
		return string.Format("{0}{1}/{2}", pathPrefix.TrimStart('/'), version, url);
	}
}
