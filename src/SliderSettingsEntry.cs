/*
 * A slider row whose value is in range units while the slider runs 0 to 1; edits map through
 * range.Lerp and loads map back through range.InverseLerp.
 */
using UnityEngine;

public class SliderSettingsEntry : SettingsEntry
{
	public UISlider slider;
	public UILabel valueLabel;
	public float value = 0.0f;
	public string labelFormat = "F2";
	public Range range = new Range(0.0f, 1.0f);

	void Start() {
		UpdateUI();
	}

	public void OnSliderChange() {
		value = range.Lerp(slider.value);
		valueLabel.text = value.ToString(labelFormat);
	}

	public override void Load(IReader reader) {
		value = reader.ReadFloat(id);
		UpdateUI();
	}

	public override void Save(IWriter writer) {
		writer.WriteFloat(id, value);
	}

	void UpdateUI() {
		valueLabel.text = value.ToString(labelFormat);
		slider.value = range.InverseLerp(value);
	}
}
