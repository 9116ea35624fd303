/*
 * Shows the batting-test settings panel over a model and waits for clicks until OK or a cancel
 * ends it, leaving the outcome in result and the edited model in model. Presets live in one JSON
 * file under persistentDataPath, keyed by slot number. The file is downloaded from the media
 * server when it is absent or when presets are reset, and a download is written to disk only if it
 * decodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Prime31;

public class BattingTestSettingsCommand : TypedBaseCommand<BattingTestSettingsCommand>
{
	/// <summary>
	/// Stays None until the loop ends with Save or Cancel; callers adopt model only on Save.
	/// </summary>
	public Result result;
	public BattingTestModel model;

	BattingTestSettingsPanel panel;

	string presetsDataPath {
		get {
			return Application.persistentDataPath + "/BattingTestSettings.json";
		}
	}

	public static BattingTestSettingsCommand Create(BaseCommand parent, BattingTestModel model) {
		BattingTestSettingsCommand bc = Create(parent);
		bc.model = model;
		return bc;
	}

	protected override IEnumerator RunInternal() {

		if (!File.Exists(presetsDataPath)) {
			yield return StartCoroutine(LoadPresetsFromWebAssets());
		}

		CreatePanel();

		ClickListener click = panel.CreateClickListener();
		// OK saves the panel into model and ends the loop; Reset and reset-presets keep the dialog
		// open; any other click cancels. Reset only reloads defaults into the panel and does not
		// rewrite the preset file.
		while (true) {

			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if (clickTarget == panel.buttonOk.gameObject) {
				model = panel.Save();
				result = Result.Save;
				break;
			}else if (clickTarget == panel.buttonReset.gameObject) {
				model = new BattingTestModel();
				panel.Load(model);
			}else if (clickTarget == panel.buttonResetPresets.gameObject) {
				yield return StartCoroutine(LoadPresetsFromWebAssets());
			}else {
				result = Result.Cancel;
				break;
			}
		}

		DestroyPanel();
	}

	void CreatePanel() {
		panel = BattingTestSettingsPanel.Create();
		panel.Load(model);
		panel.OnLoadPreset += HandleLoadPreset;
		panel.OnSavePreset += HandleSavePreset;
	}

	/// <summary>
	/// Null-guarded, so it can run both at the end of RunInternal and again in OnDestroy.
	/// </summary>
	void DestroyPanel() {
		if (panel != null) {
			panel.OnLoadPreset -= HandleLoadPreset;
			panel.OnSavePreset -= HandleSavePreset;
			panel.Destroy();
			panel = null;
		}
	}

	/// <summary>
	/// Slot numbers become string keys, e.g. slot 2 reads key "2"; a key not in the file loads a
	/// default model.
	/// </summary>
	void HandleLoadPreset(int slot) {
		LoadPreset(slot.ToString());
	}

	void HandleSavePreset(int slot) {
		SavePreset(slot.ToString());
	}

	void LoadPreset(string preset) {
		Dictionary<string, BattingTestModel> presets = ReadPresetsFromFile();
		if (presets.ContainsKey(preset)) {
			panel.Load(presets[preset]);
		}else {
			panel.Load(new BattingTestModel());
		}
	}

	/// <summary>
	/// Reads the whole file, replaces one slot and writes everything back, so other slots are kept.
	/// </summary>
	void SavePreset(string preset) {
		Dictionary<string, BattingTestModel> presets = ReadPresetsFromFile();
		presets[preset] = panel.Save();
		SavePresetsToFile(presets);
	}

	Dictionary<string, BattingTestModel> ReadPresetsFromFile() {
		if (File.Exists(presetsDataPath)) {
			return DecodeJsonPresets(File.ReadAllText(presetsDataPath));
		} else {
			return new Dictionary<string, BattingTestModel>();
		}
	}

	void SavePresetsToFile(Dictionary<string, BattingTestModel> presets) {
		File.WriteAllText(presetsDataPath, EncodeJsonPresets(presets));
	}

	IEnumerator LoadPresetsFromWebAssets() {
		string presetsUrl = MediaProvider.GetMediaUrl("BattingTestSettings.json");

		LoadServerAssetsCommand.Task task = new LoadServerAssetsCommand.Task(presetsUrl,
			HandleLoadPresets);
		task.allowCancel = true;

		LoadServerAssetsCommand lsac = LoadServerAssetsCommand.Create(this);
		lsac.AddTask(task);
		yield return StartCoroutine(lsac.RunAndWait());
		lsac.Destroy();
	}

	/// <summary>
	/// A response that throws while decoding or decodes to null leaves the existing file untouched
	/// and reports failure.
	/// </summary>
	LoadServerAssetsCommand.Task.Result HandleLoadPresets(WWW www) {
		string json = www.text;
		if (CanDecodeJsonPresets(json)) {
			File.WriteAllText(presetsDataPath, json);
			return new LoadServerAssetsCommand.Task.Result(true, null);
		} else {
			return new LoadServerAssetsCommand.Task.Result(false, "Unable to parse JSON presets.");
		}
	}

	bool CanDecodeJsonPresets(string json) {
		try {
			Dictionary<string, BattingTestModel> presets = DecodeJsonPresets(json);
			if (presets == null) {
				return false;
			}
			return true;
		}catch (Exception) {
			return false;
		}
	}

	Dictionary<string, BattingTestModel> DecodeJsonPresets(string json) {
		return Json.decode<Dictionary<string, BattingTestModel>>(json, null);
	}

	string EncodeJsonPresets(Dictionary<string, BattingTestModel> presets) {
		return Json.encode(presets);
	}

	protected override void OnDestroy() {
		DestroyPanel();
	}

	public enum Result {
		None,
		Cancel,
		Save
	}

	class Presets : Dictionary<string, BattingTestModel>
	{
	}
}
