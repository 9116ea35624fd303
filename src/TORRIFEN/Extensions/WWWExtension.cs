/*
 * Reads response metadata from a finished Unity WWW request: header lookups, an integrity check
 * against an MD5 header, a length check against Content-Length, an HTTP status taken from the
 * error text, and cookies parsed from Set-Cookie. Header reads go through GetResponseHeaderValue,
 * which returns null for a missing header or a missing header dictionary. The two checks return
 * null when they cannot decide, including whenever a Content-Encoding header is present.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class WWWExtension
	{
		public static void DebugResponseHeaders(this WWW www)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("ResponseHeaders");
			Dictionary<string, string> headers = www.responseHeaders;
			foreach (string key in headers.Keys)
			{
				sb.AppendFormat("  {0}: {1}\n", key, headers[key]);
			}
		}

		public static bool? IsContentValid(this WWW www)
		{
			if (www.GetContentEncoding() != null)
			{
				return null;
			}
						
			// The custom header is preferred; CONTENT-MD5 is the fallback.
			string md5Base64 = www.GetResponseHeaderValue("TORRIFEN-CONTENT-MD5");
			if (md5Base64 == null)
			{
				md5Base64 = www.GetResponseHeaderValue("CONTENT-MD5");
			}
			if (md5Base64 == null)
			{
				return null;
			}

			MD5 md5 = System.Security.Cryptography.MD5.Create();
			string computedMd5Base64 = Convert.ToBase64String(md5.ComputeHash(www.bytes));

			// Exact string match between the header and the base64-encoded MD5 of the received
			// bytes.
			return md5Base64 == computedMd5Base64;
		}

		public static bool? IsCompleteResponse(this WWW www)
		{
			if (www.GetContentEncoding() != null)
			{
				return null;
			}

			// Null when the header is absent or is not an integer.
			int? contentLength = www.GetContentLength();
			if (contentLength != null)
			{
				return contentLength.Value == www.bytes.Length;
			}

			return null;
		}

		public static int? GetHttpStatusCode(this WWW www)
		{
			if (www.isDone)
			{
				// A finished request with no error counts as 200, and an error such as "404 Not
				// Found" yields 404. Any other text, or an unfinished request, yields null.
				string error = www.error;
				if (error == null)
				{
					return 200;
				}
				else if (error.Length >= 3
						&& char.IsDigit(error, 0)
						&& char.IsDigit(error, 1)
						&& char.IsDigit(error, 2)
						&& (error.Length == 3 || char.IsWhiteSpace(error, 3)))
				{
					int status;
					if (int.TryParse(error.Substring(0, 3), out status))
					{
						return status;
					}
				}
			}
			return null;
		}

		public static string GetContentEncoding(this WWW www)
		{
			return www.GetResponseHeaderValue("CONTENT-ENCODING");
		}

		public static string GetContentType(this WWW www)
		{
			return www.GetResponseHeaderValue("CONTENT-TYPE");
		}

		public static string GetLocation(this WWW www)
		{
			return www.GetResponseHeaderValue("LOCATION");
		}

		public static int? GetContentLength(this WWW www)
		{
			string contentLength = www.GetResponseHeaderValue("CONTENT-LENGTH");
			int value;
			if (contentLength != null && int.TryParse(contentLength, out value))
			{
				return value;
			}
			return null;
		}

		public static string GetResponseCookie(this WWW www, string name)
		{
			Dictionary<string, string> cookies = www.GetResponseCookies();
			if (cookies != null && cookies.ContainsKey(name))
			{
				return cookies[name];
			}
			return null;
		}

		public static Dictionary<string, string> GetResponseCookies(this WWW www)
		{
			if (www.responseHeaders.ContainsKey("SET-COOKIE"))
			{
				string setCookieHeader = www.responseHeaders["SET-COOKIE"];
				Dictionary<string, string> cookies = new Dictionary<string, string>();
				// Splits on commas, then on semicolons. Each piece is keyed by its trimmed text
				// before the first '=' and stored whole, so "a=1; Path=/" gives keys "a" and
				// "Path".
				string[] fields = setCookieHeader.Split(",".ToCharArray());
				for (int i = 0; i < fields.Length; ++i)
				{
					string[] subFields = fields[i].Split(";".ToCharArray());
					foreach (string subField in subFields)
					{
						string[] keyValue = subField.Trim().Split("=".ToCharArray());
						cookies[keyValue[0].Trim()] = subField;
					}
				}
				return cookies;
			}
			return null;
		}


		private static string GetResponseHeaderValue(this WWW www, string key)
		{
			if (www.responseHeaders == null)
			{
				return null;
			}

			if (www.responseHeaders.ContainsKey(key))
			{
				return www.responseHeaders[key];
			}
			return null;
		}
	}
}
