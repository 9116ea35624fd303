// Stand-in for the SimpleJson embedded in Prime31: the process-wide serializer strategy and PocoJsonSerializerStrategy,
// which maps objects to and from parsed JSON (dictionaries, lists, long, double, string, bool) by exact member name.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prime31
{
	public static class SimpleJson
	{
		private static PocoJsonSerializerStrategy current;

		public static PocoJsonSerializerStrategy currentJsonSerializerStrategy
		{
			get
			{
				if (current == null)
					current = new PocoJsonSerializerStrategy();
				return current;
			}
			set { current = value; }
		}
	}

	public class PocoJsonSerializerStrategy
	{
		private static readonly string[] Iso8601Formats =
		{
			@"yyyy-MM-dd\THH:mm:ss.FFFFFFF\Z",
			@"yyyy-MM-dd\THH:mm:ss\Z",
			@"yyyy-MM-dd\THH:mm:ssK"
		};

		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private class Member
		{
			public Type type;
			public FieldInfo field;
			public PropertyInfo property;

			public object Get(object target) { return field != null ? field.GetValue(target) : property.GetValue(target, null); }

			public void Set(object target, object value)
			{
				if (field != null)
					field.SetValue(target, value);
				else
					property.SetValue(target, value, null);
			}
		}

		private static readonly ConcurrentDictionary<Type, List<KeyValuePair<string, Member>>> readable =
			new ConcurrentDictionary<Type, List<KeyValuePair<string, Member>>>();
		private static readonly ConcurrentDictionary<Type, Dictionary<string, Member>> writable =
			new ConcurrentDictionary<Type, Dictionary<string, Member>>();

		/// <summary>
		/// Turns a value that is not a string, number, bool, dictionary or list into one that is: DateTime becomes an
		/// ISO-8601 UTC string, enums their number, any other object a dictionary of its public fields and readable
		/// public properties.
		/// </summary>
		public virtual bool serializeNonPrimitiveObject(object input, out object output)
		{
			if (input is DateTime)
			{
				output = ((DateTime)input).ToUniversalTime().ToString(Iso8601Formats[0], CultureInfo.InvariantCulture);
				return true;
			}
			if (input is DateTimeOffset)
			{
				output = ((DateTimeOffset)input).UtcDateTime.ToString(Iso8601Formats[0], CultureInfo.InvariantCulture);
				return true;
			}
			if (input is Guid || input is Uri)
			{
				output = input.ToString();
				return true;
			}
			// Enums come out here as a long, or as a ulong when their underlying type is ulong,
			// whereas SimpleJson's SerializeEnum turns them into a double.
			if (input is Enum)
			{
				if (Enum.GetUnderlyingType(input.GetType()) == typeof(ulong))
					output = Convert.ToUInt64(input, CultureInfo.InvariantCulture);
				else
					output = Convert.ToInt64(input, CultureInfo.InvariantCulture);
				return true;
			}
			var members = new Dictionary<string, object>();
			foreach (KeyValuePair<string, Member> member in readable.GetOrAdd(input.GetType(), ReadableMembers))
				members[member.Key] = member.Value.Get(input);
			output = members;
			return true;
		}

		/// <summary>
		/// Maps a parsed JSON value to the given type: numbers are converted, strings parsed for enums and DateTime,
		/// lists become List&lt;T&gt; or arrays, objects become dictionaries or new instances whose fields and settable
		/// properties are filled by exact name (recursively through this strategy).
		/// </summary>
		public virtual object deserializeObject(object value, Type type)
		{
			// A null type returns the value unchanged in this stub, whereas SimpleJson's
			// DeserializeObject throws ArgumentNullException.
			if (type == null)
				return value;
			Type nullableOf = Nullable.GetUnderlyingType(type);
			if (nullableOf != null)
				return value == null ? null : deserializeObject(value, nullableOf);
			if (value == null)
				return null;
			if (type.IsInstanceOfType(value))
				return value;

			string str = value as string;
			if (type.IsEnum)
				return str != null ? Enum.Parse(type, str) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (str != null)
			{
				if (type == typeof(DateTime))
					return DateTime.ParseExact(str, Iso8601Formats, CultureInfo.InvariantCulture,
						DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
				if (type == typeof(DateTimeOffset))
					return DateTimeOffset.ParseExact(str, Iso8601Formats, CultureInfo.InvariantCulture,
						DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
				if (type == typeof(Guid))
					return new Guid(str);
				if (type == typeof(Uri))
					return new Uri(str, UriKind.RelativeOrAbsolute);
				return Convert.ChangeType(str, type, CultureInfo.InvariantCulture);
			}
			if (value is long || value is double || value is bool)
			{
				if (type == typeof(DateTime))
					return UnixEpoch.AddMilliseconds(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

			var dict = value as IDictionary<string, object>;
			if (dict != null)
				return typeof(IDictionary).IsAssignableFrom(type) || FindGeneric(type, typeof(IDictionary<,>)) != null
					? DeserializeDictionary(dict, type)
					: DeserializeMembers(dict, type);

			var list = value as IList<object>;
			if (list != null)
				return DeserializeList(list, type);

			return value;
		}

		private object DeserializeDictionary(IDictionary<string, object> dict, Type type)
		{
			Type generic = FindGeneric(type, typeof(IDictionary<,>));
			Type keyType = generic != null ? generic.GetGenericArguments()[0] : typeof(object);
			Type valueType = generic != null ? generic.GetGenericArguments()[1] : typeof(object);
			Type concrete = type.IsInterface || type.IsAbstract
				? typeof(Dictionary<,>).MakeGenericType(keyType, valueType)
				: type;
			var result = (IDictionary)CreateInstance(concrete);
			foreach (KeyValuePair<string, object> entry in dict)
				result[deserializeObject(entry.Key, keyType)] = deserializeObject(entry.Value, valueType);
			return result;
		}

		private object DeserializeMembers(IDictionary<string, object> dict, Type type)
		{
			object result = CreateInstance(type);
			Dictionary<string, Member> members = writable.GetOrAdd(type, WritableMembers);
			foreach (KeyValuePair<string, object> entry in dict)
			{
				Member member;
				if (members.TryGetValue(entry.Key, out member))
					member.Set(result, deserializeObject(entry.Value, member.type));
			}
			return result;
		}

		private object DeserializeList(IList<object> list, Type type)
		{
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, list.Count);
				for (int i = 0; i < list.Count; i++)
					array.SetValue(deserializeObject(list[i], elementType), i);
				return array;
			}
			Type generic = FindGeneric(type, typeof(IEnumerable<>));
			Type itemType = generic != null ? generic.GetGenericArguments()[0] : typeof(object);
			Type concrete = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(itemType) : type;
			var result = CreateInstance(concrete) as IList;
			if (result == null)
				throw new InvalidCastException("Cannot decode a JSON array into " + type.FullName + ".");
			foreach (object item in list)
				result.Add(deserializeObject(item, itemType));
			return result;
		}

		private static Type FindGeneric(Type type, Type definition)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
				return type;
			foreach (Type candidate in type.GetInterfaces())
			{
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == definition)
					return candidate;
			}
			return null;
		}

		private static object CreateInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		private static List<KeyValuePair<string, Member>> ReadableMembers(Type type)
		{
			var result = new List<KeyValuePair<string, Member>>();
			var seen = new HashSet<string>();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (seen.Add(field.Name))
					result.Add(new KeyValuePair<string, Member>(field.Name, new Member { type = field.FieldType, field = field }));
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0 && seen.Add(property.Name))
					result.Add(new KeyValuePair<string, Member>(property.Name, new Member { type = property.PropertyType, property = property }));
			}
			return result;
		}

		/// <summary>
		/// Non-public fields and properties with non-public setters are written too, including
		/// those declared on base classes, whereas SimpleJson sets only public fields that are not
		/// read-only and properties with a public setter.
		/// </summary>
		private static Dictionary<string, Member> WritableMembers(Type type)
		{
			var result = new Dictionary<string, Member>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(flags))
				{
					if (!field.IsInitOnly && !result.ContainsKey(field.Name))
						result[field.Name] = new Member { type = field.FieldType, field = field };
				}
				foreach (PropertyInfo property in t.GetProperties(flags))
				{
					if (property.GetSetMethod(true) != null && property.GetIndexParameters().Length == 0 && !result.ContainsKey(property.Name))
						result[property.Name] = new Member { type = property.PropertyType, property = property };
				}
			}
			return result;
		}
	}
}
