// Stand-in for NGUI's UIInput: an editable text field; value changes raise onChange, Submit runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input Field")]
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit;
	public Color defaultColor = new Color(0.7f, 0.7f, 0.7f);
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";
	bool mSelected;

	/// <summary>Text shown by the label while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string text = value ?? "";
			if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
			if (text == mValue) return;
			mValue = text;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	void UpdateLabel()
	{
		if (label == null) return;
		label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
