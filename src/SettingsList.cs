/*
 * Builds a vertical list of settings rows from prefabs and loads or saves all of them in creation
 * order through a reader or writer. Ids are dotted paths into nested JSON objects, so the paired
 * min and max helpers produce one object holding min and max members. JsonReader and JsonWriter
 * map those paths onto Prime31 dictionaries, storing ints as long and floats as double, the
 * numeric types the reader accepts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SettingsList : MonoBehaviour
{
	/// <summary>
	/// Paired helpers append these, so id hit.elevation becomes hit.elevation.min and
	/// hit.elevation.max, which JsonWriter nests as an elevation object with min and max inside a
	/// hit object.
	/// </summary>
	const string minIdSuffix = ".min";
	const string maxIdSuffix = ".max";
	const string minLabelSuffix = " - Min";
	const string maxLabelSuffix = " - Max";
	
	public GameObject choiceEntryPrefab;
	public GameObject sliderEntryPrefab;
	public GameObject spinEntryPrefab;
	public GameObject toggleEntryPrefab;

	/// <summary>
	/// Every created entry in creation order; Load and SaveToJson visit them in this order.
	/// </summary>
	List<SettingsEntry> entryList = new List<SettingsEntry>();

	public void LoadFromJson(string json) {
		Load(JsonReader.Create(json));
	}

	public void Load(SettingsEntry.IReader reader) {
		foreach (SettingsEntry entry in entryList) {
			entry.Load(reader);
		}
	}

	public string SaveToJson() {
		JsonWriter jsonWriter = new JsonWriter();
		foreach (SettingsEntry entry in entryList) {
			entry.Save(jsonWriter);
		}
		return jsonWriter.EncodeJson();
	}

	public SpinSettingsEntry AddInt(string id, string label, string description) {
		return MakeSpinEntry(id, label, description, SpinSettingsEntry.Mode.Int);
	}

	public SpinSettingsEntry AddFloat(string id, string label, string description) {
		return MakeSpinEntry(id, label, description, SpinSettingsEntry.Mode.Float);
	}

	/// <summary>
	/// Sets step and labelFormat after MakeSpinEntry has applied its float defaults, so these
	/// values replace them.
	/// </summary>
	public SpinSettingsEntry AddFloat(string id, string label, string description, float step, string labelFormat) {
		SpinSettingsEntry entry = MakeSpinEntry(id, label, description, SpinSettingsEntry.Mode.Float);
		entry.step = step;
		entry.labelFormat = labelFormat;
		return entry;
	}

	public ToggleSettingsEntry AddBool(string id, string label, string description) {
		return MakeToggleEntry(id, label, description);
	}

	public SliderSettingsEntry AddRange(string id, string label, string description) {
		return MakeSliderEntry(id, label, description);
	}

	public SliderSettingsEntry AddRange(string id, string label, string description, Range range, string labelFormat) {
		SliderSettingsEntry entry = MakeSliderEntry(id, label, description);
		entry.range = range;
		entry.labelFormat = labelFormat;
		return entry;
	}

	public ChoiceSettingsEntry AddChoice(string id, string label, string[] choices, string description) {
		ChoiceSettingsEntry entry = MakeChoiceEntry(id, label, description);
		entry.choices = choices;
		return entry;
	}

	/// <summary>
	/// Both rows share the description and take the default float step and one-decimal format.
	/// </summary>
	public void AddFloatRange(string id, string label, string description) {
		MakeSpinEntry(id + minIdSuffix, label + minLabelSuffix, description, SpinSettingsEntry.Mode.Float);
		MakeSpinEntry(id + maxIdSuffix, label + maxLabelSuffix, description, SpinSettingsEntry.Mode.Float);
	}

	public void AddRangeRange(string id, string label, string description) {
		MakeSliderEntry(id + minIdSuffix, label + minLabelSuffix, description);
		MakeSliderEntry(id + maxIdSuffix, label + maxLabelSuffix, description);
	}

	public void AddRangeRange(string id, string label, string description, Range range, string labelFormat) {
		AddRange(id + minIdSuffix, label + minLabelSuffix, description, range, labelFormat);
		AddRange(id + maxIdSuffix, label + maxLabelSuffix, description, range, labelFormat);
	}


	ToggleSettingsEntry MakeToggleEntry(string id, string label, string description) {
		return MakeEntry<ToggleSettingsEntry>(toggleEntryPrefab, id, label, description);
	}

	/// <summary>
	/// Float rows default to step 0.1 shown with one decimal, int rows to step 1 shown with none.
	/// </summary>
	SpinSettingsEntry MakeSpinEntry(string id, string label, string description, SpinSettingsEntry.Mode mode) {
		SpinSettingsEntry entry = MakeEntry<SpinSettingsEntry>(spinEntryPrefab, id, label, description);
		entry.mode = mode;
		switch (mode) {
		case SpinSettingsEntry.Mode.Float:
			entry.step = 0.1f;
			entry.labelFormat = "F1";
			break;
		case SpinSettingsEntry.Mode.Int:
			entry.step = 1;
			entry.labelFormat = "F0";
			break;
		}
		return entry;
	}

	SliderSettingsEntry MakeSliderEntry(string id, string label, string description) {
		SliderSettingsEntry entry = MakeEntry<SliderSettingsEntry>(sliderEntryPrefab, id, label, description);
		entry.labelFormat = "F2";
		return entry;
	}

	ChoiceSettingsEntry MakeChoiceEntry(string id, string label, string description) {
		return MakeEntry<ChoiceSettingsEntry>(choiceEntryPrefab, id, label, description);
	}

	/// <summary>
	/// The prefab must carry a T component; Init sets id and labels before the entry joins
	/// entryList.
	/// </summary>
	T MakeEntry<T>(GameObject prefab, string id, string label, string description) where T : SettingsEntry {
		GameObject itemObject = NGUITools.AddChild(this.gameObject, prefab);
		itemObject.transform.parent = transform;
		T entry = itemObject.GetComponent<T>();
		entry.Init(id, label, description);
		entryList.Add(entry);
		return entry;
	}

	public class JsonReader : SettingsEntry.IReader
	{
		private Dictionary<string, object> data;

		private JsonReader(Dictionary<string, object> data) {
			this.data = data;
		}

		public static JsonReader Create(string json) {
			// The top-level JSON must decode to an object, since the result is cast to a
			// dictionary.
			return new JsonReader((Dictionary<string, object>)Prime31.JsonExtensions.dictionaryFromJson(json));
		}

		public bool ReadBool(string id) {
			object obj = ReadObject(id);
			if (obj == null) return false;
			if (obj.GetType() != typeof(bool)) {
				Debug.LogError(String.Format("Expected bool, got {0} for id: {1}", obj.GetType(), id));
				return false;
			}
			return (bool)obj;
		}

		/// <summary>
		/// Whole numbers arrive as long and fractions as double; a double is floored, so 2.7 reads
		/// as 2 and -0.5 as -1. A missing id gives 0, and any other type logs an error and gives 0.
		/// </summary>
		public int ReadInt(string id) {
			object obj = ReadObject(id);
			if (obj == null) return 0;
			if (obj.GetType() == typeof(long)) {
				return (int)(long)obj;
			}
			if (obj.GetType() == typeof(double)) {
				return Mathf.FloorToInt((float)(double)obj);
			}
			Debug.LogError(String.Format("Expected long, got {0} for id: {1}", obj.GetType(), id));
			return 0;
		}

		/// <summary>
		/// Accepts both JSON number forms; a missing id gives 0.
		/// </summary>
		public float ReadFloat(string id) {
			object obj = ReadObject(id);
			if (obj == null) return 0;
			if (obj.GetType() == typeof(long)) {
				return (float)(long)obj;
			}
			if (obj.GetType() == typeof(double)) {
				return (float)(double)obj;
			}
			Debug.LogError(String.Format("Expected double, got {0} for id: {1}", obj.GetType(), id));
			return 0;
		}

		/// <summary>
		/// Numbers are turned into their text form; a missing id gives an empty string.
		/// </summary>
		public string ReadString(string id) {
			object obj = ReadObject(id);
			if (obj == null) return string.Empty;
			if (obj.GetType() == typeof(string)) {
				return (string)obj;
			}
			if (obj.GetType() == typeof(long)) {
				return ((long)obj).ToString();
			}
			if (obj.GetType() == typeof(double)) {
				return ((double)obj).ToString();
			}
			Debug.LogError(String.Format("Expected string, got {0} for id: {1}", obj.GetType(), id));
			return string.Empty;
		}

		/// <summary>
		/// Follows a dotted id through nested objects: "a.b.c" reads data["a"]["b"]["c"]. A missing
		/// key anywhere along the path, or a non-object along it, gives null.
		/// </summary>
		private object ReadObject(string name) {
			Dictionary<string, object> data = this.data;
			string[] parts = name.Split('.');
			int partCount = parts.Length;
			object value;
			// Walks every part but the last; for an undotted id the loop does not run and the
			// lookup is on the top level.
			for (int i = 0; i < partCount - 1 && data != null; ++i) {
				data = data.TryGetValue(parts[i], out value) ? value as Dictionary<string, object> : null;
			}
			return data != null && data.TryGetValue(parts[partCount - 1], out value) ? value : null;
		}
	}

	public class JsonWriter : SettingsEntry.IWriter
	{
		private Dictionary<string, object> data = new Dictionary<string, object>();

		public JsonWriter() {
		}

		public void WriteBool(string id, bool value) {
			Assign(id, (object)value);
		}

		/// <summary>
		/// Stored as long here and as double in WriteFloat, so ReadInt and ReadFloat find the types
		/// they accept.
		/// </summary>
		public void WriteInt(string id, int value) {
			Assign(id, (object)(long)value);
		}

		public void WriteFloat(string id, float value) {
			Assign(id, (object)(double)value);
		}

		public void WriteString(string id, string value) {
			Assign(id, (object)value);
		}

		/// <summary>
		/// Creates missing intermediate objects on the way down. If a prefix already holds a
		/// non-object value, the path cannot continue and the value is not written; writing the
		/// same id twice keeps the last value.
		/// </summary>
		private void Assign(string id, object value) {
			string[] parts = id.Split('.');
			int partCount = parts.Length;
			Dictionary<string, object> data = this.data;
			for (int i = 0; i < partCount - 1 && data != null; ++i) {
				if (data.ContainsKey(parts[i])) {
					data = data[parts[i]] as Dictionary<string, object>;
				} else {
					Dictionary<string, object> childData = new Dictionary<string, object>();
					data[parts[i]] = childData;
					data = childData;
				}
			}
			if (data != null) {
				data[parts[partCount - 1]] = value;
			}
		}

		public string EncodeJson() {
			return Prime31.JsonExtensions.toJson(data);
		}
	}
}
