/*
 * Counts live instances per id. Each constructor raises the count for its id, and the finalizer
 * lowers it after the object is collected. DumpInstanceCounts logs every id, including ids whose
 * count has dropped to zero.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TrackGC
{
	private static Dictionary<string, int> instanceCounts = new Dictionary<string, int>();

	public static void DumpInstanceCounts()
	{
		var sb = new StringBuilder();
		sb.AppendLine("TrackGC.instanceCounts = {");
		foreach(var item in instanceCounts)
		{
			sb.AppendFormat("{0}: {1},\n", item.Key, item.Value);
		}
		sb.AppendLine("}");
		Debug.Log(sb.ToString());
	}

	private string id;

	public TrackGC(string id)
	{
		this.id = id;
		Add();
	}

	public TrackGC(object obj)
	{
		this.id = obj.GetType().Name;
		Add();
	}

	~TrackGC()
	{
		Remove();
	}

	private void Add()
	{
		if(instanceCounts.ContainsKey(id))
		{
			++instanceCounts[id];
		}
		else
		{
			instanceCounts[id] = 1;
		}
	}

	private void Remove()
	{
		--instanceCounts[id];
	}
}
