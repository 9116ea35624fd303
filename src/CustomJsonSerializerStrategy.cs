/*
 * Extends Prime31's POCO strategy so that SimpleJson writes Unity's Vector2, Vector3, Vector4 and
 * Quaternion as JSON arrays of floats and reads them back, and so that it parses enums and
 * nullable types. Init must run before JSON is processed, because it replaces the library-wide
 * current strategy with an instance of this class. Any type not handled here goes to the base
 * strategy.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class CustomJsonSerializerStrategy : PocoJsonSerializerStrategy
{
	public static void Init()
	{
		SimpleJson.currentJsonSerializerStrategy = new CustomJsonSerializerStrategy();
	}
	
	/// <summary>
	/// Returning true tells the caller that output holds the replacement value. Each type becomes a
	/// List&lt;float&gt; of its components in index order, which for Quaternion is x, y, z, w.
	/// </summary>
	public override bool serializeNonPrimitiveObject(object input, out object output)
	{
		if (input is Vector2)
		{
			output = SerializeVector2((Vector2)input);
			return true;
		}
		if (input is Vector3)
		{
			output = SerializeVector3((Vector3)input);
			return true;
		}
		if (input is Vector4)
		{
			output = SerializeVector4((Vector4)input);
			return true;
		}
		if (input is Quaternion)
		{
			output = SerializeQuaternion((Quaternion)input);
			return true;
		}
		return base.serializeNonPrimitiveObject(input, out output);
	}
	
	public override object deserializeObject(object value, Type type)
	{
        // Enums are parsed from the value's string form, so Enum.Parse accepts either a member
        // name or a numeric string.
        if (type.BaseType == typeof(Enum))
        {
            return Enum.Parse(type, value.ToString());
        }
		if (IsNullable(type))
		{
			if (value == null)
            {
				return null;
			}
			// A non-null value is deserialized as the underlying type; for example, int? is read
			// as int.
			return deserializeObject(value, type.GetGenericArguments()[0]);
		}
		// Unity types are recognised only when the JSON value is an array; any other value goes to
		// the base strategy.
		if (value is IList<object>)
		{
			IList<object> valueAsList = (IList<object>)value;
			if (type == typeof(Vector2))
            {
				return DeserializeVector2(valueAsList);
			}
			if (type == typeof(Vector3))
            {
				return DeserializeVector3(valueAsList);
			}
			if (type == typeof(Vector4))
			{
				return DeserializeVector4(valueAsList);
			}
			if (type == typeof(Quaternion))
			{
				return DeserializeQuaternion(valueAsList);
			}
		}
		
		return base.deserializeObject (value, type);
	}
	
	private object SerializeVector2(Vector2 v)
	{
		return new List<float>() { v[0], v[1] };
	}
	
	private object DeserializeVector2(IList<object> list)
	{
		Vector2 v = new Vector2();
		// Reads at most two elements. Missing components stay 0 and extra elements are ignored.
		// Each element is passed back through deserializeObject as a float.
		for (int i = 0; i < Mathf.Min(list.Count, 2); ++i)
		{
			v[i] = (float)deserializeObject(list[i], typeof(float));
		}

		return v;
	}
	
	private object SerializeVector3(Vector3 v)
	{
		return new List<float>() { v[0], v[1], v[2] };
	}
	
	private object DeserializeVector3(IList<object> list)
	{
		Vector3 v = new Vector3();
        for (int i = 0; i < Mathf.Min(list.Count, 3); ++i)
        {
			v[i] = (float)deserializeObject(list[i], typeof(float));
		}

		return v;
	}
	
	private object SerializeVector4(Vector4 v)
	{
		return new List<float>() { v[0], v[1], v[2], v[3] };
	}
	
	private object DeserializeVector4(IList<object> list)
	{
		Vector4 v = new Vector4();
        for (int i = 0; i < Mathf.Min(list.Count, 4); ++i)
        {
			v[i] = (float)deserializeObject(list[i], typeof(float));
		}

		return v;
	}
	
	private object SerializeQuaternion(Quaternion q)
	{
		return new List<float>() { q[0], q[1], q[2], q[3] };
	}
	
	private object DeserializeQuaternion(IList<object> list)
	{
		// new Quaternion() is all zeros, so a list shorter than four leaves w at 0 rather than
		// producing the identity.
		Quaternion q = new Quaternion();
        for (int i = 0; i < Mathf.Min(list.Count, 4); ++i)
        {
			q[i] = (float)deserializeObject(list[i], typeof(float));
		}

		return q;
	}
	
	private bool IsNullable(Type type)
	{
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
	}
}
