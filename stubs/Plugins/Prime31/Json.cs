// Stand-in for Prime31's Json, JsonFormatter and JsonExtensions: JSON text is parsed with Newtonsoft.Json into plain
// dictionaries, lists, long, double, string, bool and null, and mapped to and from objects through
// SimpleJson.currentJsonSerializerStrategy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Prime31
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null.
		/// Text that is not valid JSON gives null.
		/// </summary>
		public static object decode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					if (!reader.Read())
						return null;
					object result = ReadValue(reader);
					while (reader.Read())
					{
						if (reader.TokenType != JsonToken.Comment)
							throw new JsonReaderException("Unexpected content after the JSON value.");
					}
					return result;
				}
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogError("[Prime31] Json.decode failed: " + e.Message);
				return null;
			}
		}

		public static T decode<T>(string json, string rootElement = null)
		{
			object parsed = decode(json);
			if (parsed == null)
				return default(T);
			return decodeObject<T>(parsed, rootElement);
		}

		/// <summary>
		/// Maps an already parsed value (or its member named rootElement) to T through the current strategy.
		/// </summary>
		public static T decodeObject<T>(object jsonObject, string rootElement = null)
		{
			if (rootElement != null)
			{
				var dict = jsonObject as IDictionary<string, object>;
				object inner = null;
				if (dict == null || !dict.TryGetValue(rootElement, out inner))
					return default(T);
				jsonObject = inner;
			}
			object result = SimpleJson.currentJsonSerializerStrategy.deserializeObject(jsonObject, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		public static string encode(object obj)
		{
			var text = new StringWriter(CultureInfo.InvariantCulture);
			using (var writer = new JsonTextWriter(text))
			{
				WriteValue(writer, obj, SimpleJson.currentJsonSerializerStrategy, 0);
			}
			return text.ToString();
		}

		private static object ReadValue(JsonReader reader)
		{
			switch (reader.TokenType)
			{
			case JsonToken.StartObject:
				var dict = new Dictionary<string, object>();
				while (reader.Read() && reader.TokenType != JsonToken.EndObject)
				{
					if (reader.TokenType == JsonToken.Comment)
						continue;
					string key = (string)reader.Value;
					if (!reader.Read())
						throw new JsonReaderException("Unexpected end of JSON.");
					dict[key] = ReadValue(reader);
				}
				if (reader.TokenType != JsonToken.EndObject)
					throw new JsonReaderException("Unterminated object.");
				return dict;
			case JsonToken.StartArray:
				var list = new List<object>();
				while (reader.Read() && reader.TokenType != JsonToken.EndArray)
				{
					if (reader.TokenType != JsonToken.Comment)
						list.Add(ReadValue(reader));
				}
				if (reader.TokenType != JsonToken.EndArray)
					throw new JsonReaderException("Unterminated array.");
				return list;
			case JsonToken.Integer:
				if (reader.Value is long)
					return reader.Value;
				return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
			case JsonToken.Float:
				return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
			case JsonToken.String:
			case JsonToken.Boolean:
				return reader.Value;
			case JsonToken.Null:
			case JsonToken.Undefined:
				return null;
			case JsonToken.Comment:
				if (!reader.Read())
					throw new JsonReaderException("Unexpected end of JSON.");
				return ReadValue(reader);
			default:
				throw new JsonReaderException("Unexpected token " + reader.TokenType + ".");
			}
		}

		private static void WriteValue(JsonWriter writer, object value, PocoJsonSerializerStrategy strategy, int depth)
		{
			if (depth > 64)
				throw new InvalidOperationException("Json.encode: object graph too deep (cycle?).");
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			if (value is string || value is char)
			{
				writer.WriteValue(value.ToString());
				return;
			}
			if (value is bool)
			{
				writer.WriteValue((bool)value);
				return;
			}
			var dict = value as IDictionary;
			if (dict != null)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					WriteValue(writer, entry.Value, strategy, depth + 1);
				}
				writer.WriteEndObject();
				return;
			}
			var list = value as IEnumerable;
			if (list != null)
			{
				writer.WriteStartArray();
				foreach (object item in list)
					WriteValue(writer, item, strategy, depth + 1);
				writer.WriteEndArray();
				return;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.Int64:
			case TypeCode.UInt32:
				if (!value.GetType().IsEnum)
				{
					writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					return;
				}
				break;
			case TypeCode.UInt64:
				if (!value.GetType().IsEnum)
				{
					writer.WriteValue((ulong)value);
					return;
				}
				break;
			case TypeCode.Single:
				writer.WriteValue((float)value);
				return;
			case TypeCode.Double:
				writer.WriteValue((double)value);
				return;
			case TypeCode.Decimal:
				writer.WriteValue((decimal)value);
				return;
			}
			object converted;
			if (!strategy.serializeNonPrimitiveObject(value, out converted))
				throw new InvalidOperationException("Json.encode: cannot encode a " + value.GetType().FullName + ".");
			WriteValue(writer, converted, strategy, depth + 1);
		}
	}

	public static class JsonFormatter
	{
		/// <summary>
		/// Re-indents JSON text; text that is not valid JSON is returned unchanged.
		/// </summary>
		public static string prettyPrint(string json)
		{
			if (string.IsNullOrEmpty(json))
				return json;
			try
			{
				var text = new StringWriter(CultureInfo.InvariantCulture);
				using (var reader = new JsonTextReader(new StringReader(json)))
				using (var writer = new JsonTextWriter(text))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Decimal;
					writer.Formatting = Formatting.Indented;
					writer.Indentation = 1;
					writer.IndentChar = '\t';
					while (reader.Read())
						writer.WriteToken(reader, false);
				}
				return text.ToString();
			}
			catch (JsonException)
			{
				return json;
			}
		}
	}

	public static class JsonExtensions
	{
		public static string toJson(this IDictionary obj)
		{
			return Json.encode(obj);
		}

		/// <summary>
		/// Null when the text is not a JSON object.
		/// </summary>
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			return Json.decode(json) as Dictionary<string, object>;
		}
	}
}
