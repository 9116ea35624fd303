/*
 * Builds Unity WWW requests from one shared configuration. A request URL is rewritten by the first
 * matching prefix rule, and a Basic Authorization header is added when an authorization entry's
 * realm equals the URL's host. Init must run before instance is used; it creates the instance and
 * registers each authorization with TORRIFENUtilities.SetNSURLCredentials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class WWWFactory
{
	WWWFactoryConfig config;
	
	/// <summary>
	/// Stays null until Init runs; a second Init replaces it.
	/// </summary>
	public static WWWFactory instance { get; private set; }
	
	public static void Init(WWWFactoryConfig config)
	{
		instance = new WWWFactory(config);
	

		foreach (var a in config.authorizations)
		{ 
			TORRIFENUtilities.SetNSURLCredentials(a.host, a.port, a.protocol, a.realm, a.user, a.password);
		}
	}


	private WWWFactory(WWWFactoryConfig config)
	{
		this.config = config;
	}


	public WWW Create(string url)
	{
		return CreateInternal(url, null, null);
	}
	
	
	public WWW Create(string url, WWWForm form)
	{
		// A null form throws here, because form.data is read directly.
		return CreateInternal(url, form.data, form.headers);
	}
	
	
	public WWW Create(string url, byte[] postData)
	{
		return CreateInternal(url, postData, null);
	}
	
	
	public WWW Create(string url, byte[] postData, Dictionary<string, string> headers)
	{
		return CreateInternal(url, postData, headers);
	}
	
	
	WWW CreateInternal(string url, byte[] postData, Dictionary<string, string> headers)
	{
		// Headers are built from the URL before it is rewritten, so the auth lookup sees the
		// original host, not the rewritten one.
		return new WWW(
			ResolveUrl(url),
			postData,
			GetHeaders(url, headers));
	}


	/// <summary>
	/// Rules are tried in config order and the first match wins. For example, oldPrefix "old/",
	/// newPrefix "new/" and url "old/a" give "new/" + "a".
	/// </summary>
	string ResolveUrl(string url)
	{
		foreach (var r in config.rewrites)
		{
			if (MatchPrefix(url, r.oldPrefix, r.ignoreCase))
			{
				return r.newPrefix + url.Substring(r.oldPrefix.Length);
			}
		}
		
		return url;
	}
	
	
	bool MatchPrefix(string target, string prefix, bool ignoreCase)
	{
		if (ignoreCase)
		{
			return target.ToLower().StartsWith(prefix.ToLower());
		}
		
		return target.StartsWith(prefix);
	}


	Dictionary<string, string> GetHeaders(string url, Dictionary<string, string> headers)
	{
		try
		{
			var uri = new Uri(url);
			// Copies the caller's headers, so adding Authorization leaves the caller's dictionary
			// untouched.
			var output = Clone(headers);
			AddAuthHeaders(uri, output);
			return output;
		}
		catch (UriFormatException)
		{
			// url isn't a URI, just return the passed in headers
			return headers;
		}
	}


	void AddAuthHeaders(Uri uri, Dictionary<string, string> headers)
	{
		var authToken = GetAuthorizationTokenForHost(uri.Host);

		if (authToken != null)
		{
			// Add throws if the caller already supplied an Authorization header.
			headers.Add("Authorization", authToken);
		}
	}


	public string GetAuthorizationTokenForHost(string hostname)
	{
		foreach (var a in config.authorizations)
		{
			// The realm field, not the host field, is compared with the hostname. For example,
			// user "u" and password "p" give "u:p", Base64 "dTpw", and the header "Basic dTpw".
			if (a.realm == hostname)
			{
				var userPassword = string.Format("{0}:{1}", a.user, a.password);
				var base64UserPassword = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(userPassword));
				return "Basic " + base64UserPassword;
			}
		}

		return null;
	}


	Dictionary<string, string> Clone(Dictionary<string, string> input)
	{
		return input != null ?
			new Dictionary<string, string>(input) :
			new Dictionary<string, string>();
	}
}
