/*
 * Base for one settings row: Init binds its id and labels, and subclasses read and write their
 * value by id through the reader and writer interfaces, independent of the storage format.
 */
using UnityEngine;

public abstract class SettingsEntry : MonoBehaviour
{
	public string id;
	public UILabel labelLabel;
	public UILabel labelDescription;

	public void Init(string id, string label, string description) {
		this.id = id;
		labelLabel.text = label;
		labelDescription.text = description;
	}

	public abstract void Load(IReader reader);
	public abstract void Save(IWriter writer);

	public interface IReader
	{
		bool ReadBool(string id);
		int ReadInt(string id);
		float ReadFloat(string id);
		string ReadString(string id);
	}

	public interface IWriter
	{
		void WriteBool(string id, bool value);
		void WriteInt(string id, int value);
		void WriteFloat(string id, float value);
		void WriteString(string id, string value);
	}
}
