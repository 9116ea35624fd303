/*
 * On Start, picks an environment and runs the static Init chain for configuration, logging,
 * networking, session and third-party services. It then enables background running in the editor,
 * and creates and runs the application command.
 */
using UnityEngine;

using System;
using ICSharpCode.SharpZipLib.Zip;

public class Bootstrap : MonoBehaviour
{
  public EnvironmentConfig.Environment environment;    
  
  void Start()
  {
    Init(GetEnvironment() );

    // In the editor the app keeps running when its window loses focus.
    if( Application.isEditor )  {
      Application.runInBackground = true;
    }

    var applicationCommand = ApplicationCommand.Init();

    applicationCommand.Run();
  }

  /// <summary>
  /// The build environment takes priority; the inspector field is only the fallback when
  /// GetBuildEnvironment returns None.
  /// </summary>
  EnvironmentConfig.Environment GetEnvironment() {
    EnvironmentConfig.Environment env = GetBuildEnvironment();
    if (env != EnvironmentConfig.Environment.None) return env;

    return environment;
  }

  /// <summary>
  /// EnvironmentConfig.Init must run first, because InitCrittercism, WWWFactory.Init and
  /// MediaProvider.Init read EnvironmentConfig.instance.
  /// </summary>
  public static void Init(EnvironmentConfig.Environment env)
  {
    EnvironmentConfig.Init(env);
    InitCrittercism();
    Crashlytics.Init();
    ApplicationLogHelper.Init();
    CustomJsonSerializerStrategy.Init();
		EventLogic.Init ();
		AdjustLogic.Init();


    StringTable.SetLanguage("en");
    WWWFactory.Init(EnvironmentConfig.instance.wwwFactory);
    MediaProvider.Init(EnvironmentConfig.instance.media);

    ApplicationSession.Init(); 

    BaseCommand.Init();
    RequestHandler.Init();
    AppConfigRepository.Init();
    ApplicationLogic.MarkInstalled();
    comScoreManager.Init();

    AvatarAnimation.Init();

    NotificationLogic.Init();
    GooglePurchaseManager.Init();
    Prime31.FacebookCombo.init();

    TorrifenSupersonicManager.Init();
  }

  static void InitCrittercism()
  {
    string appId = EnvironmentConfig.instance.crittercism.appId;
    // Crittercism is skipped entirely when no app id is configured; in the editor the custom
    // version name is left unset.
    if( !string.IsNullOrEmpty(appId) )
    {
      var config = new CrittercismConfig();

      if (!Application.isEditor)
        config.SetCustomVersionName(TORRIFENAndroidUtilities.FullVersion);
      CrittercismAndroid.Init( appId, config );
    }
  }

  static EnvironmentConfig.Environment GetBuildEnvironment() 
  {
    return EnvironmentConfig.Environment.Live;
  }
}
