/*
 * Turns XML into objects and back with XmlSerializer, and converts Unity colors to and from
 * comma-separated text. Parsing uses one cached serializer per type and namespace, and rewraps
 * format, operation and XML errors as XmlParseException. Loading from a file swallows read errors
 * but not parse errors. Encode builds a new serializer on each call instead of using the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class XmlParseException : Exception
{
	public XmlParseException(string message) : base(message) {}
	public XmlParseException(string message, System.Exception e) : base(message, e) {}
}

public static class XmlHelper
{
	private static Dictionary <string, XmlSerializer> serializerCache = 
		new Dictionary <string, XmlSerializer>();

	public static XmlSerializer GetXmlSerializer(Type type, string myNameSpace = null)
	{
		// The key is the namespace, a slash, then the full type name. A null namespace gives an
		// empty first part, so typeof(Foo.Bar) becomes "/Foo.Bar".
		var key = string.Format("{0}/{1}", (myNameSpace == null) ? string.Empty : myNameSpace, type.FullName);
		if (serializerCache.ContainsKey(key))
		{
			return serializerCache[key];
		}

		var xmlSerializer = 
			(myNameSpace == null) ? new XmlSerializer(type) : new XmlSerializer(type, myNameSpace);
		
		// A later call with the same key returns this instance instead of building a new
		// serializer.
		serializerCache[key] = xmlSerializer;

		return xmlSerializer;
	}

	public static T ParseXml<T>(string xml, string defaultNamespace = null)
	{
		using (StringReader sr = new StringReader(xml))
		using (XmlReader xmlReader = XmlReader.Create(sr))
		{
			return ParseXml<T>(xmlReader, defaultNamespace);
		}
	}

	public static T ParseXml<T>(
		XmlReader xmlReader, string defaultNamespace = null)
	{
		var xmlSerializer = GetXmlSerializer(typeof(T), defaultNamespace);

		try
		{
			// XmlSerializer reports most malformed input as InvalidOperationException, which the
			// catches below rewrap with the original kept as the inner exception.
			var returnValue = (T)xmlSerializer.Deserialize( xmlReader );
			return returnValue;
		}
		catch ( FormatException ex ) { throw new XmlParseException( "unable to parse xml", ex ); }
		catch ( InvalidOperationException ex ) { throw new XmlParseException( "unable to parse xml", ex ); }
		catch ( XmlException ex ) { throw new XmlParseException( "unable to parse xml", ex ); }
	}


	// Encode an object as an Xml string, using the same attributes as ParseXml
	public static string Encode<T>(T t)
	{
		StringBuilder buffer = new StringBuilder();
		XmlWriterSettings writerSettings = new XmlWriterSettings();
		writerSettings.OmitXmlDeclaration = true;
		XmlWriter writer = XmlWriter.Create(buffer, writerSettings);

		XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
		// Maps the empty prefix to the "urn:Placeholder" namespace for the serialized output.
		xmlSerializerNamespaces.Add(string.Empty, "urn:Placeholder");

		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		xmlSerializer.Serialize(writer, t, xmlSerializerNamespaces);

		return buffer.ToString();
	}
	
	public static T LoadXmlFromFile<T>(string path)
	{
		string text = ReadAllText(path);
		if (text != null)
		{
			return ParseXml<T>(text);
		}
		
		// Reached only when the read failed. The reason has already been logged, and a reference
		// type gets null.
		return default(T);
	}

	public static T LoadXmlFromResource<T>(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		// Precondition: a TextAsset must exist at this path under a Resources folder, because
		// asset.text is read without a check.
		return ParseXml<T>(asset.text);
	}

	/// <summary>
	/// Expects "r,g,b" or "r,g,b,a". A null or differently sized input returns the default, or
	/// black if none is given. Parsing uses the invariant culture and throws on non-numbers.
	/// </summary>
	public static Color ConvertFromString(string source, Color? defaultValue = null)
	{
		string[] components = source?.Split(',') ?? new [] { string.Empty };
		Color color = defaultValue.HasValue ? defaultValue.Value : Color.black;
		// For example, "0.5,1,0" gives r 0.5, g 1 and b 0, and Unity's three-argument Color
		// constructor sets alpha to 1.
		if (components.Length == 3)
		{
			color = new Color(float.Parse(components[0], CultureInfo.InvariantCulture), float.Parse(components[1], CultureInfo.InvariantCulture), float.Parse(components[2], CultureInfo.InvariantCulture));
		}
		else if (components.Length == 4)
		{
			color = new Color(
				float.Parse(components[0], CultureInfo.InvariantCulture), 
				float.Parse(components[1], CultureInfo.InvariantCulture), 
				float.Parse(components[2], CultureInfo.InvariantCulture), 
				float.Parse(components[3], CultureInfo.InvariantCulture));
		}
		return color;

	}

	public static string ConvertToString(Color color)
	{
		// Always writes four parts, so ConvertFromString reads the result back through its
		// four-part branch.
		string result = color.r.ToString(CultureInfo.InvariantCulture) + "," + color.g.ToString(CultureInfo.InvariantCulture) + "," + color.b.ToString(CultureInfo.InvariantCulture) + "," + color.a.ToString(CultureInfo.InvariantCulture);
		return result;
	}

	private static string ReadAllText(string path)
	{
		try
		{
			return File.ReadAllText(path);
		}
		catch (Exception e)
		{
			// Any exception, such as a missing file or denied access, is logged as a warning and
			// turned into null.
			DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Warning);
			return null;
		}
	}
}
