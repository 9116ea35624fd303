/*
 * A settings row that cycles through a list of text choices and stores the selected index as an
 * int under its id.
 */
using System.Collections.Generic;

public class ChoiceSettingsEntry : SettingsEntry
{
	public UIButton prevButton;
	public UIButton nextButton;
	public UILabel valueLabel;
	public int value = 0;

	public List<string> _choices = new List<string>();

	public string[] choices {
		get {
			return _choices.ToArray();
		}
		set {
			SetChoices(value);
		}
	}

	public override void Load(IReader reader) {
		value = reader.ReadInt(id);
		UpdateLabel();
	}

	public override void Save(IWriter writer) {
		writer.WriteInt(id, value);
	}

	void Start() {
		UIEventListener.Get(prevButton.gameObject).onClick += OnClickPrev;
		UIEventListener.Get(nextButton.gameObject).onClick += OnClickNext;
		UpdateLabel();
	}

	/// <summary>
	/// Both directions wrap: with three choices, prev from 0 gives 2 and next from 2 gives 0.
	/// </summary>
	void OnClickPrev(UnityEngine.GameObject go) {
		--value;
		if (value < 0) {
			value = _choices.Count - 1;
		}
		UpdateLabel();
	}

	void OnClickNext(UnityEngine.GameObject go) {
		value = (value + 1) % _choices.Count;
		UpdateLabel();
	}

	void SetChoices(string[] choices) {
		_choices = new List<string>(choices);
		// Cycling is switched off when there is nothing to cycle to.
		prevButton.enabled = choices.Length > 1;
		nextButton.enabled = choices.Length > 1;
		UpdateLabel();
	}

	void UpdateLabel() {
		valueLabel.text = choices[value];
	}
}
