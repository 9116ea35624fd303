/*
 * Loads client configuration at launch in three batches of server asset tasks. First the media
 * version manifest loads on its own. Next come the app, asset bundle, popup and sound configs.
 * Last come the resource asset bundles listed in the asset bundle config, with progress forwarded
 * to the title panel. Between batches it loads the local configs and waits for Unity's cache.
 * PitchTypeConfig is set at the end, and isLoaded reports its presence, so isLoaded turns true
 * only after every batch. Start and elapsed time are logged.
 */
using System.Collections;
using UnityEngine;

public class LoadClientCommand : TypedBaseCommand<LoadClientCommand>
{
	public static bool isLoaded
	{
		get { return PitchTypeConfig.instance != null; }
	}

	private TitlePanel titlePanel;

	public static LoadClientCommand Create(BaseCommand parent, TitlePanel titlePanel)
	{
		LoadClientCommand command = Create(parent);
		command.titlePanel = titlePanel;
		return command;
	}

	protected override IEnumerator RunInternal()
	{
		// Real time since startup ignores time scale. Example: a start of 2.5 and a finish of 10.0
		// logs 7.5 seconds.
		float beginLoadTime = Time.realtimeSinceStartup;
		EventLogic.LogAppLaunchLoadStart();

		LoadServerAssetsCommand loadCommand = CreateLoader();
		AddMediaVersionManifest(loadCommand);
		yield return StartCoroutine(loadCommand.RunAndWait());
		loadCommand.Destroy();

		// This batch has to finish before the third, because LoadResourceAssetBundles iterates the
		// AssetBundleConfig.instance set here.
		loadCommand = CreateLoader();
		AddAppConfig(loadCommand);
		AddAssetBundleConfig(loadCommand);
		AddGenericPopupConfig(loadCommand);
		AddSoundConfig(loadCommand);
		yield return StartCoroutine(loadCommand.RunAndWait());
		loadCommand.Destroy();

		InterventionConfig.Instance = InterventionConfig.Load;
		GameTipsConfig.Instance = GameTipsConfig.Load;
		ClientCurveConfig.Instance = ClientCurveConfig.Load;
		FTEConfig.Instance = FTEConfig.Load;
		
		// The third batch calls Caching.IsVersionCached, so it first waits for the cache to be
		// ready, checking once per frame.
		while(!Caching.ready)
		{
			yield return null;
		}

		loadCommand = CreateLoader();
		LoadResourceAssetBundles(loadCommand);
		loadCommand.OnProgress += HandleOnProgress;
		loadCommand.OnAbsoluteProgress += HandleOnAbsoluteProgress;
		yield return StartCoroutine(loadCommand.RunAndWait());
		loadCommand.Destroy();

		// Assigned last, so isLoaded stays false until all batches above have completed.
		PitchTypeConfig.instance = XmlHelper.LoadXmlFromResource<PitchTypeConfig>("Config/PitchTypeConfig");
		
		TorrifenSupersonicManager.instance.NotifyConfigLoaded();
		TorrifenAdColonyManager.instance.NotifyConfigLoaded();
		
		EventLogic.LogAppLaunchLoadFinished(Time.realtimeSinceStartup - beginLoadTime);
	}

	private void HandleOnProgress(float progress)
	{
		// Null-guarded, so the loader also works without a title panel; the same holds for
		// absolute progress.
		if (titlePanel != null)
		{
			titlePanel.SetLoadProgress(progress);
		}
	}

	private void HandleOnAbsoluteProgress(float absoluteProgress, float total)
	{
		if (titlePanel != null)
		{
			titlePanel.SetAbsoluteLoadProgress(absoluteProgress, total);
		}
	}

	private LoadServerAssetsCommand CreateLoader()
	{
		LoadServerAssetsCommand command = LoadServerAssetsCommand.Create(this);
		command.OnAttempt += delegate(string s, int attempt) {};
		return command;
	}

	private void AddAppConfig(LoadServerAssetsCommand lsac)
	{
		string url = MediaProvider.GetPlatformMediaUrl(EnvironmentConfig.instance.GetPlatformConfigUrl("AppConfig.xml"));
		AddTextXmlTask<AppConfigVars>(lsac, "Loading app config", url, delegate(AppConfigVars appConfigVars)
		{
			AppConfigRepository.instance.Add(appConfigVars);
		});
	}

	private void AddAssetBundleConfig(LoadServerAssetsCommand lsac)
	{
		LoadServerAssetsCommand.Task task = lsac.AddParsedText<AssetBundleConfig>(
			MediaProvider.GetPlatformMediaUrl("AssetBundleConfig.json")
			, delegate(string s)
			{
				return AssetBundleConfig.DecodeJson(s);
			}
			, delegate(AssetBundleConfig abc)
			{
				AssetBundleConfig.instance = abc;
			}
		);

		task.attemptText = "Loading asset bundle config";
	}

	private void AddMediaVersionManifest(LoadServerAssetsCommand lsac)
	{
		string baseUrl = MediaProvider.BaseUrl;
		// Only the manifest URL goes through MediaProvider.AddNoCacheQueryParam; the other URLs
		// here are resolved without it.
		AddTextXmlTask<VersionManifest>(lsac, "Loading media version manifest", MediaProvider.AddNoCacheQueryParam(baseUrl + "manifest.xml"), delegate(VersionManifest versionManifest)
		{
			MediaProvider.versionManifest = versionManifest;
		});
	}	

	/// <summary>
	/// Wraps the XML handler in a task whose attempt text is the given message; the callback
	/// receives the parsed object.
	/// </summary>
	private void AddTextXmlTask<T>(LoadServerAssetsCommand lsac, string message, string url, System.Action<T> callback)
	{
		LoadServerAssetsCommand.Task task = new LoadServerAssetsCommand.Task(url, delegate(WWW www)
		{
			return LoadServerAssetsCommand.HandleXml<T>(www, callback);
		});

		task.attemptText = message;
		lsac.AddTask(task);
	}

	private void AddGenericPopupConfig(LoadServerAssetsCommand lsac)
	{
		AddTextXmlTask<GenericPopupConfig>(lsac, "Loading generic popup config", MediaProvider.GetMediaUrl("GenericPopupConfig.xml"), delegate(GenericPopupConfig popupConfig)
		{
			// The instance is assigned before ResolveReferences is called on it.
			GenericPopupConfig.Instance = popupConfig;
			GenericPopupConfig.Instance.ResolveReferences();
		});
	}

	private void AddSoundConfig(LoadServerAssetsCommand lsac)
	{
		AddTextXmlTask<SoundConfig>(lsac, "Loading sound config", MediaProvider.GetMediaUrl("SoundConfig.xml"), delegate(SoundConfig soundConfig)
		{
			SoundConfig.Instance = soundConfig;
			// SoundConfig.Instance is set before the audio player is initialised.
			AudioResourcePlayer.Instance.Init();
		});
	}

	/// <summary>
	/// Unloads previously loaded resource bundles before queuing one task per entry in the asset
	/// bundle config.
	/// </summary>
	private void LoadResourceAssetBundles(LoadServerAssetsCommand lsac)
	{
		ResourceLoader.UnloadResourceAssetBundles(true);

		foreach (AssetBundleConfig.AssetBundleInfo b in AssetBundleConfig.instance.assetBundleInfoList)
		{
			string url = MediaProvider.GetExpandedMediaUrl("bundle:" + b.path);
			LoadServerAssetsCommand.Task task = lsac.AddResourceAssetBundle(url, b.version, b.crc, ResourceLoader.Add);

			// Only bundles not yet cached at their version get their size as the task weight, so
			// progress follows what has to be downloaded. Example: with one uncached 3 MB bundle
			// and one cached 5 MB bundle, only the first gets its size as weight.
			if (!Caching.IsVersionCached(url, b.version))
			{
				task.weight = b.size;
			}
		}
	}

}
