/*
 * Loads the per-environment XML config from resources into a static instance, covering per-service
 * settings, the game server, media, user-facing URLs and a signature key. It also attaches a
 * version string read from a separate text resource. Paths are built as Config/{environment}/ plus
 * a file name. Init must run before instance or GetPlatformConfigUrl is used, and it replaces any
 * earlier instance.
 */
using System.Xml.Serialization;

[XmlRoot("environmentConfig")]
public class EnvironmentConfig
{
    public static EnvironmentConfig instance { get; private set; }

    [XmlIgnore]
    public string versionNumber { get; private set; }

    public static void Init(Environment env)
    {
        // For Environment.Test and a sub path of "a.xml", the resource name is
        // "Config/Test/a.xml".
        string filename = GetConfigFilename(env, MediaProvider.PlatformSubPath);
        instance = XmlHelper.LoadXmlFromResource<EnvironmentConfig>(filename);
        // Set after deserialization because versionNumber is XmlIgnore and not part of the XML.
        // The private setter leaves Init as its only writer.
        instance.versionNumber = LoadVersionNumber();
    }

    static string LoadVersionNumber()
    {
        // The as cast gives null if the resource is missing or is not a TextAsset, and reading
        // text then throws. Trim drops surrounding whitespace such as a trailing newline, and the
        // asset is unloaded once its text has been read.
        var textAsset = UnityEngine.Resources.Load("Config/VersionNumber") as UnityEngine.TextAsset;
        string version = textAsset.text.Trim();
        UnityEngine.Resources.UnloadAsset(textAsset);
        return version;
    }

    public static string GetConfigPath(Environment env)
    {
        // Uses the enum member name, so Environment.Live gives "Config/Live/".
        return string.Format("Config/{0}/", env.ToString());
    }

    public static string GetConfigFilename(Environment env, string filename)
    {
        string environmentPath = GetConfigPath(env);
        return environmentPath + filename;
    }

    /// <summary>
    /// Reads the static instance, not this object, and uses its media.configEnvironment. It
    /// therefore needs Init to have run and a media element to be present.
    /// </summary>
    public string GetPlatformConfigUrl(string url)
    {
        return GetConfigFilename(instance.media.configEnvironment, url);
    }

    [XmlElement]
    public AdjustConfig adjust;

    [XmlElement]
    public APIKeys apiKeys;

    [XmlElement]
    public CrittercismConfig crittercism;

    [XmlElement]
    public GameCenter gameCenter;

    [XmlElement]
    public GameServer gameServer;

    [XmlElement]
    public MediaConfig media;

    [XmlElement]
    public Kontagent kontagent;

    [XmlElement]
    public PeanutLabs peanutLabs;

    [XmlElement]
    public WWWFactoryConfig wwwFactory;

    [XmlElement]
    public UserInteraction userInteraction;

    [XmlElement]
    public GoogleCloudMessaging googleCloudMessaging;

    [XmlElement("signature")]
    public GoogleIABKey googleIABKey = new GoogleIABKey();

    public enum Environment
    {
        None,
        Local,
        Dev,
        Test,
        Live
    }

    public class AdjustConfig
    {
        [XmlAttribute]
        public string appToken;

        [XmlAttribute]
        public bool enabled;

        [XmlAttribute]
        public bool enableEventBuffering;

        /// <summary>
        /// The attribute text must match an AdjustEnvironment or AdjustLogLevel member name.
        /// </summary>
        [XmlAttribute]
        public com.adjust.sdk.AdjustEnvironment environment;

        [XmlAttribute]
        public com.adjust.sdk.AdjustLogLevel logLevel;

        [XmlArray("events"), XmlArrayItem("event")]
        public EventConfig[] events;

        public class EventConfig
        {
            [XmlAttribute]
            public AdjustEventId id;

            [XmlAttribute]
            public string token;
        }
    }

    public class APIKeys
    {
        [XmlAttribute]
        public string appStoreId;
    }

    public class CrittercismConfig
    {
        [XmlAttribute]
        public string appId;
    }

    public class GameCenter
    {
        [XmlAttribute]
        public string prefix;
    }

    public class GameServer
    {
        [XmlAttribute]
        public string baseUrl;
    }

    public class GameHelp
    {
        [XmlAttribute]
        public string url;
    }

    public class Kontagent
    {
        /// <summary>
        /// These explicit defaults stay in place for any attribute the XML omits.
        /// </summary>
        [XmlAttribute]
        public string apiKey = null;

        [XmlAttribute]
        public string parentApiKey = null;

        [XmlAttribute]
        public bool enableTestMode = false;

        [XmlAttribute]
        public bool shouldSendAPA = false;

        [XmlAttribute]
        public bool enableAcquisitionTracking = false;
    }

    public class PeanutLabs
    {
        [XmlAttribute]
        public int appId;

        [XmlAttribute]
        public string appKey;

        [XmlAttribute]
        public string apiUrl;
    }

    public class UserInteraction
    {
        [XmlAttribute]
        public string help;

        [XmlAttribute]
        public string privacy;

        [XmlAttribute]
        public string terms;

        [XmlAttribute]
        public string feedback;
    }

    public class GoogleCloudMessaging
    {
        [XmlAttribute]
        public string senderId;
    }

    /// <summary>
    /// Assigning key stores the output of TORRIFENEncryption.XORdecrypt applied to the attribute
    /// text, and the getter returns that stored result. decryptedKey stays null until the attribute
    /// is read.
    /// </summary>
    [System.Serializable]
    public class GoogleIABKey
    {
        private string decryptedKey;

        [XmlAttribute]
        public string key
        {
            get
            {
                return decryptedKey;
            }
            set
            {
                decryptedKey = TORRIFENEncryption.XORdecrypt(value, "");
            }
        }
    }
}
