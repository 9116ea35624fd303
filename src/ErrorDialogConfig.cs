/*
 * Describes, as XML-deserialized data, which dialog to show for a failed request and which to show
 * for an asset error. The data is loaded from the Config/errorDialogConfig text resource. Each
 * Request pairs a set of filters with a Dialog. Each of a filter's five attribute strings is
 * turned by CreateMatcher into a Matcher, and an attribute left unset keeps the always-true
 * nullMatcher. A matcher string may start with "!" to negate it, "list:" for comma-separated exact
 * values, or "regex:" for a pattern, and otherwise it means exact equality.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[XmlRoot("errorDialogConfig")]
public class ErrorDialogConfig
{
	public enum FilterMode
	{
		Include,
		Exclude,
	}

	public class Dialog
	{
		[XmlElement("mainText")]
		public string mainText;

		[XmlElement("subText")]
		public string subText;

		[XmlArray("buttons")]
		[XmlArrayItem("button")]
		public ErrorDialogConfig.Button[] buttons;
	}

	public class Button
	{
		[XmlAttribute("action")]
		public ErrorDialogAction action;

		[XmlAttribute("label")]
		public string label;

		public Button()
		{
		}

		public Button(ErrorDialogAction action, string label)
		{
			this.action = action;
			this.label = label;
		}
	}

	/// <summary>
	/// The matcher fields are ignored by the serializer and are filled only through the string
	/// properties below. Each of those properties turns its attribute into a Matcher when set and
	/// returns an empty string when read.
	/// </summary>
	public class Filter
	{
		[XmlIgnore]
		public Matcher type = nullMatcher;

		[XmlIgnore]
		public Matcher context = nullMatcher;

		[XmlIgnore]
		public Matcher transportError = nullMatcher;

		[XmlIgnore]
		public Matcher httpStatus = nullMatcher;

		[XmlIgnore]
		public Matcher serverError = nullMatcher;

		/// <summary>
		/// A plain Filter counts as Include. The two subclasses exist so that the XML element name
		/// decides the mode.
		/// </summary>
		public virtual FilterMode mode
		{
			get { return FilterMode.Include; }
		}

		[XmlAttribute("type")]
		public string _type
		{
			get { return string.Empty; }

			set { type = CreateMatcher(value); }
		}

		[XmlAttribute("context")]
		public string _context
		{
			get { return string.Empty; }

			set { context = CreateMatcher(value); }
		}

		[XmlAttribute("transportError")]
		public string _transportError
		{
			get { return string.Empty; }

			set { transportError = CreateMatcher(value); }
		}

		[XmlAttribute("httpStatus")]
		public string _httpStatus
		{
			get { return string.Empty; }

			set { httpStatus = CreateMatcher(value); }
		}

		[XmlAttribute("serverError")]
		public string _serverError
		{
			get { return string.Empty; }

			set { serverError = CreateMatcher(value); }
		}
	}

	public class IncludeFilter : Filter
	{
		public override FilterMode mode
		{
			get { return FilterMode.Include; }
		}
	}

	public class ExcludeFilter : Filter
	{
		public override FilterMode mode
		{
			get { return FilterMode.Exclude; }
		}
	}

	/// <summary>
	/// Returns whether one field value of a failed request passes this condition.
	/// </summary>
	public interface Matcher
	{
		bool IsMatch (string s);
	}

	private class NegateMatcher : Matcher
	{
		private Matcher matcher;

		public NegateMatcher (Matcher m)
		{
			matcher = m;
		}

		public bool IsMatch (string s)
		{
			return !matcher.IsMatch (s);
		}
	}

	private class StringMatcher : Matcher
	{
		private string s;

		public StringMatcher (string s)
		{
			this.s = s;
		}

		public bool IsMatch (string s)
		{
			// CreateMatcher never builds a StringMatcher with an empty value, so a null input
			// always returns false here.
			return (s == this.s);
		}
	}

	private class ListMatcher : Matcher
	{
		private List<String> stringList;

		public ListMatcher (List<String> stringList)
		{
			this.stringList = stringList;
		}

		public bool IsMatch (string s)
		{
			return stringList.Contains (s);
		}
	}

	private class RegexMatcher : Matcher
	{
		private Regex regex;

		public RegexMatcher (Regex regex)
		{
			this.regex = regex;
		}

		public bool IsMatch (string s)
		{
			// A null input never matches a pattern. Wrapping this matcher in a NegateMatcher
			// therefore makes null match.
			return s != null && regex.IsMatch (s);
		}
	}

	public class NullMatcher : Matcher
	{
		public bool IsMatch (string s)
		{
			return true;
		}
	}

	/// <summary>
	/// One shared instance is used by every filter field that is unset or empty, and it accepts any
	/// value, including null.
	/// </summary>
	private static NullMatcher nullMatcher = new ErrorDialogConfig.NullMatcher();

	/// <summary>
	/// A leading "!" recurses on the rest, so "!!x" is an exact match on x. For example,
	/// "list:500,503" matches "500" or "503" exactly, and spaces after commas stay part of the
	/// values. A "regex:" pattern is compiled while the config is parsed, so an invalid pattern
	/// throws during loading.
	/// </summary>
	private static Matcher CreateMatcher (string def)
	{
		if (string.IsNullOrEmpty (def))
			return nullMatcher;

		if (def.StartsWith ("!"))
			return new NegateMatcher (CreateMatcher (def.Substring (1)));

		if (def.StartsWith ("list:"))
			return new ListMatcher (new List<string> (def.Substring (5).Split (new char[] {','})));

		if (def.StartsWith ("regex:"))
			return new RegexMatcher (new Regex (def.Substring (6)));

		return new StringMatcher (def);
	}

	public class Request
	{
		/// <summary>
		/// The element name of each array item selects the Filter subclass, and the subclass fixes
		/// the filter's mode.
		/// </summary>
		[XmlArray("filters")]
		[XmlArrayItem("include", typeof (IncludeFilter))]
		[XmlArrayItem("exlude", typeof (ExcludeFilter))]
		public Filter[] filters;

		[XmlElement("dialog")]
		public ErrorDialogConfig.Dialog dialog;
	}

	[XmlElement("assetErrorDialog")]
	public ErrorDialogConfig.Dialog assetErrorDialog;

	[XmlArray("requests")]
	[XmlArrayItem("request")]
	public Request[] requests;

	/// <summary>
	/// Loads and parses the resource on every access with nothing cached, so a caller that reads
	/// the config repeatedly should keep the returned object. If the resource is missing, asset is
	/// null and reading .text throws.
	/// </summary>
	public static ErrorDialogConfig Instance
	{
		get
		{
			TextAsset asset = (TextAsset)Resources.Load("Config/errorDialogConfig", typeof(TextAsset));
			return XmlHelper.ParseXml<ErrorDialogConfig>(asset.text, null);
		}
	}
}
