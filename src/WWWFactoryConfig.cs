/*
 * XML-serializable lists of host authorizations and prefix rewrites.
 */
using System.Xml.Serialization;

public class WWWFactoryConfig
{
	[XmlArray("authorizations")]
	[XmlArrayItem("authorization")]
	public Authorization[] authorizations = new Authorization[0];

	[XmlArray("rewrites")]
	[XmlArrayItem("rewrite")]
	public Rewrite[] rewrites = new Rewrite[0];


	public class Authorization
	{
		/// <summary>
		/// Each field maps to an XML attribute of the same name.
		/// </summary>
		[XmlAttribute]
		public string host;

		[XmlAttribute]
		public int port;

		[XmlAttribute]
		public string protocol;

		[XmlAttribute]
		public string realm;

		[XmlAttribute]
		public string user;

		[XmlAttribute]
		public string password;
	}

	public class Rewrite
	{
		[XmlAttribute]
		public string oldPrefix;

		[XmlAttribute]
		public string newPrefix;

		[XmlAttribute]
		public bool ignoreCase;
	}
}
