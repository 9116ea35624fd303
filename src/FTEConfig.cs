/*
 * Step messages read as XML from the Config/fteConfig text resource. Load parses the file again on
 * each access and does not set Instance itself. MessageForIdAndSequence finds a step by id and
 * returns one entry of its ordered message list, or an empty string when there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("fteConfig")]
public class FTEConfig
{
    public static FTEConfig Instance { get; set; }

    public static FTEConfig Load
    {
        get
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Config/fteConfig", typeof(TextAsset));
            return XmlHelper.ParseXml<FTEConfig>( textAsset.text, null );
        }
    }

    [XmlElement("storeFTEPriceBuffer")]
    public int storeFTEPriceBuffer;

    [XmlArray("fteSteps"), XmlArrayItem("fteStep")]
    public List<FTEStep> fteSteps;

    public class FTEStep
    {
        [XmlElement]
        public string id;

        [XmlArray("messages"), XmlArrayItem("message")]
        public List<string> messages;
    }

    public string MessageForIdAndSequence(string id, int sequence)
    {
        FTEStep step = fteSteps.Find(st => st.id == id);

        if (step == null)
        {
            Debug.LogError("NO FTE STEP FOR ID " + id);
            return string.Empty;
        }

        // A sequence past the last message yields an empty string. For example, with three
        // messages (indices 0 to 2), a sequence of 3 fails this test.
        if ( (step.messages.Count - 1) < sequence )
            return string.Empty;

        return step.messages[sequence];
    }
}
