/*
 * Maps the app configuration XML, rooted at appConfig, onto nested classes read by XmlSerializer:
 * simulation timings, pitching values, local notifications, advertising settings, colors and
 * promos. Most settings are XML attributes on child elements. Where the XML holds text that needs
 * parsing, a string property carries the XmlElement or XmlAttribute and converts the text into an
 * [XmlIgnore] field that code reads. Retry times become a float list and durations become TimeSpan
 * values. Target reads arbitrary attributes into a dictionary through IXmlSerializable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot("appConfig")]
public class AppConfigVars
{
    [XmlElement("simSpeeds")]
    public SimSpeeds simSpeeds;

    [XmlElement("alternateSimSpeeds")]
    public SimSpeeds alternateSimSpeeds;

    [XmlElement("simChangeSidesTweenTimes")]
    public SimChangeSidesTweenTimes simChangeSidesTweenTimes;

    [XmlElement("simInBetweenTimes")]
    public SimInBetweenTimes simInBetweenTimes;

    [XmlElement("alternateSimInBetweenTimes")]
    public SimInBetweenTimes alternateSimInBetweenTimes;

    /// <summary>
    /// outcomeSpeeds and alternateOutcomeSpeeds reuse SimInBetweenTimes, so they carry the same
    /// slow, normal and fast attributes.
    /// </summary>
    [XmlElement("outcomeSpeeds")]
    public SimInBetweenTimes outcomeSpeeds;

    [XmlElement("alternateOutcomeSpeeds")]
    public SimInBetweenTimes alternateOutcomeSpeeds;

    [XmlElement("pitchBallZone")]
    public PitchBallZone pitchBallZone;

    /// <summary>
    /// The XML element is pitcherFatigue; only the C# field name differs.
    /// </summary>
    [XmlElement("pitcherFatigue")]
    public PitcherFatigue pitcherFatique;

    /// <summary>
    /// This public field has no attribute, so XmlSerializer maps it to an element named
    /// autoRetryTimes. It is separate from errorAutoRetryTimes and from requestRetryTimes.
    /// </summary>
    public string autoRetryTimes;

    /// <summary>
    /// Filled only through autoRetryTimesString. The initializer makes it empty, not null, when the
    /// XML has no errorAutoRetryTimes element.
    /// </summary>
    [XmlIgnore]
    public List<float> requestRetryTimes = new List<float>();

    [XmlArray("notifications"), XmlArrayItem("notification")]
    public List<Notification> notifications;

    [XmlElement("advertisement")]
    public Advertisement advertisement;

    [XmlElement("deviceTokenSettings")]
    public DeviceTokenSettings deviceTokenSettings;

    [XmlElement("supersonic")]
    public Supersonic supersonic;

    [XmlElement("trialPay")]
    public TrialPay trialPay;

    [XmlElement("chartboost")]
    public Chartboost chartboost;

    [XmlElement("adColony")]
    public AdColony adColony;

    [XmlArray("defaultColors"), XmlArrayItem("color")]
    public List<DefaultColor> defaultColors;

    [XmlElement("rateApp")]
    public RateApp rateApp;

    /// <summary>
    /// Initialized so promos is non-null even without a promos element. In that case specialBundle
    /// stays Standard, the enum's 0 member.
    /// </summary>
    [XmlElement ("promos")]
    public Promos promos = new Promos();

    [XmlElement("googleIMA")]
    public GoogleIMA googleIMA;

    [XmlElement("errorAutoRetryTimes")]
    public string autoRetryTimesString
    {
        get
        {
            // The getter turns the list into comma-separated text using the invariant culture, so
            // [1.5, 3] gives "1.5,3" regardless of the device locale.
            float[] requestRetryTimesArray = requestRetryTimes.ToArray();

            string[] requestRetryTimesStrings = requestRetryTimesArray.Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray();

            string requestRetryTimesSsv = string.Join(",", requestRetryTimesStrings);

            return requestRetryTimesSsv;
        }

        set
        {
            // The setter appends to requestRetryTimes without clearing it, so assigning twice
            // accumulates entries.
            String[] requestRetryTimesStrings = value.Split(',');

            foreach (string t in requestRetryTimesStrings)
            {
                double result = 0.0;
                // Entries that fail to parse are dropped silently, so "1.5,abc,3" yields [1.5, 3].
                // Splitting happens before parsing, so "1,000" becomes the two entries 1 and 0.
                // NumberStyles.Float accepts surrounding whitespace, a sign and an exponent.
                if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    requestRetryTimes.Add((float)result);
                }
            }
        }
    }

    public class SimSpeeds
    {
        [XmlAttribute("slow")] public float slowSpeed;
        [XmlAttribute("normal")] public float normalSpeed;
        [XmlAttribute("fast")] public float fastSpeed;
    }

    public class SimChangeSidesTweenTimes
    {
        [XmlAttribute("slow")] public float normalSpeed;
        [XmlAttribute("fast")] public float fastSpeed;
    }

    public class SimInBetweenTimes
    {
        [XmlAttribute("slow")] public float slowSpeed;
        [XmlAttribute("normal")] public float normalSpeed;
        [XmlAttribute("fast")] public float fastSpeed;
    }

    public class PitchBallZone
    {
        [XmlAttribute] public float insideEdge;
        [XmlAttribute] public float outsideEdge;
    }

    public class PitcherFatigue
    {
        [XmlAttribute] public float medium;
        [XmlAttribute] public float bad;        
    }

    public class Notification
    {
        [XmlAttribute]
        public string id;

        [XmlAttribute]
        public string action;

        [XmlAttribute]
        public string body;

        [XmlAttribute]
        public bool enabled;

        [XmlAttribute]
        public int badgeNumber;

        [XmlAttribute("delay")]
        public string delayString
        {
            get
            {
                return delay.ToString();
            }

            set
            {
                if(!string.IsNullOrEmpty(value))
                {
                    delay = TimeSpan.Parse(value);
                }
                else
                {
                    delay = null;
                }
            }
        }

        [XmlIgnore]
        public TimeSpan? delay;

        [XmlAttribute]
        public DelayType delayType;

        public enum DelayType
        {
            absolute,
            relative
        }
    }

    [Serializable]
    public class Advertisement
    {
        [XmlArray("adViewLimits"), XmlArrayItem("adViewLimit")]
        public AdViewLimit[] adViewLimits;

        [XmlElement]
        public InterstitialVideo interstitialVideo;

        [Serializable]
        public class AdViewLimit
        {
            [XmlAttribute]
            public string id;

            [XmlAttribute]
            public int installSkip;

            [XmlAttribute("installPeriod")]
            public string installPeriodString
            {
                get
                {
                    return installPeriod.ToString();
                }
                set
                {
                    installPeriod = TimeSpan.Parse(value);
                }
            }

            [XmlIgnore]
            public TimeSpan installPeriod;

            [XmlAttribute]
            public int count;

            [XmlAttribute("period")]
            public string periodString
            {
                get
                {
                    return period.ToString();
                }
                set
                {
                    period = TimeSpan.Parse(value);
                }
            }

            [XmlIgnore]
            public TimeSpan period;

            [XmlAttribute]
            public int skip;
        }

        [Serializable]
        public class InterstitialVideo
        {
            [XmlArray("placements"), XmlArrayItem("placement")]
            public Placement[] placements;

            [Serializable]
            public class Placement
            {
                /// <summary>
                /// The attribute text must match an InterstitialAdVideoPlacement member name
                /// exactly, or deserialization fails.
                /// </summary>
                [XmlAttribute]
                public InterstitialAdVideoPlacement id;

                [XmlArray("sources"), XmlArrayItem("source")]
                public Source[] sources;

                [Serializable]
                public class Source
                {
                    [XmlAttribute]
                    public VideoAdProvider provider;

                    [XmlAttribute]
                    public string adViewLimitId;

                    [XmlArray("targets"), XmlArrayItem("target")]
                    public Target[] targets; 
                }
            }
        }

        /// <summary>
        /// Reads each target element's attributes into values by name, so any set of attributes is
        /// accepted without a fixed schema. Writing is not supported.
        /// </summary>
        public class Target : IXmlSerializable
        {
            public Dictionary<string, string> values = new Dictionary<string, string>();

            public void WriteXml(System.Xml.XmlWriter writer)
            {
                // Throws, so serializing an AppConfigVars that holds any Target fails; the type
                // can only be deserialized.
                throw new NotSupportedException();
            }

            public void ReadXml(System.Xml.XmlReader reader)
            {
                while (reader.MoveToNextAttribute())
                {
                    // XML attribute names are unique within an element, so each key is set once. A
                    // target with no attributes gives an empty dictionary.
                    values[reader.Name] = reader.Value;
                }
                // Skip moves the reader past this whole element, including any child content.
                // IXmlSerializable requires this so the surrounding array reading resumes at the
                // next item.
                reader.Skip();
            }

            public System.Xml.Schema.XmlSchema GetSchema()
            {
                // Returning null is the usual GetSchema implementation; XmlSerializer does not
                // need a schema to call ReadXml.
                return null;
            }
        }
    }

    public enum SpecialBundleType
    {
        Standard,
        Holiday
    }

    public class DeviceTokenSettings
    {
        [XmlAttribute]
        public int timeOutSeconds;
    }

    public class Supersonic
    {
        [XmlAttribute]
        public DeviceSpec isEnabledOn;

        [XmlAttribute]
        public string appKey;

        [XmlAttribute]
        public int rewardAmount;
    }

    public class TrialPay
    {
        [XmlAttribute("isEnabled")]
        public bool isEnabled;

        [XmlAttribute("appKey")]
        public string appKey;
    }

    /// <summary>
    /// NoDevices is 0, so a missing isEnabledOn or autoInitSdkOn attribute leaves the provider at
    /// NoDevices.
    /// </summary>
    public enum DeviceSpec
    {
        NoDevices,
        LowMemoryDevices,
        HighMemoryDevices,
        AllDevices
    }

    [Serializable]
    public class Chartboost
    {
        [XmlAttribute]
        public DeviceSpec isEnabledOn;

        [XmlAttribute]
        public DeviceSpec autoInitSdkOn;

        [XmlAttribute]
        public float videoRequestTimeoutSeconds;
    }

    [Serializable]
    public class AdColonyZone
    {
        [XmlAttribute]
        public string zoneId;

        [XmlAttribute]
        public string zoneName;

        /// <summary>
        /// Defaults to Interstitial when the zone element has no type attribute.
        /// </summary>
        [XmlAttribute]
        public TorrifenAdColonyManager.VideoZone.VideoZoneType type = TorrifenAdColonyManager.VideoZone.VideoZoneType.Interstitial;
    }

    [Serializable]
    public class AdColony
    {
        [XmlAttribute]
        public string appId;

        [XmlAttribute]
        public DeviceSpec isEnabledOn;

        [XmlAttribute]
        public DeviceSpec autoInitSdkOn;

        [XmlAttribute]
        public float videoRequestTimeoutSeconds;

        [XmlArray("zones"), XmlArrayItem("zone")]
        public List<AdColonyZone> zones;
    }

    public class DefaultColor
    {
        [XmlAttribute]
        public string hexColor;
    }

    public class RateApp
    {
        [XmlAttribute]
        public bool enabled;
    }

    public class Promos
    {
        [XmlAttribute()]
        public SpecialBundleType specialBundle;  
    }

    [Serializable]
    public class GoogleIMA
    {
        [XmlAttribute]
        public DeviceSpec isEnabledOn;

        [XmlAttribute]
        public float videoRequestTimeoutSeconds;

        [XmlAttribute]
        public string tagURL;

        [XmlAttribute]
        public VideoAdProvider fallbackProvider;

        [XmlAttribute]
        public string publisherID;
    }
}
