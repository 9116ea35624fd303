/*
 * Tip messages read as XML from the Config/gameTipsConfig resource; RandomTip picks one of them at
 * random.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("gameTips")]
public class GameTipsConfig
{
    public static GameTipsConfig Instance { get; set; }

    public static GameTipsConfig Load
    {
        get
        {
            TextAsset textAsset = (TextAsset)Resources.Load("Config/gameTipsConfig", typeof(TextAsset));
            return XmlHelper.ParseXml<GameTipsConfig>( textAsset.text, null );
        }
    }

    [XmlArray("tips"), XmlArrayItem("tip")]
    public List<Tip> tips;

    public class Tip
    {
        [XmlAttribute]
        public string message;
    }


    public string RandomTip
    {
        get
        {
            // Reads the static Instance rather than this object, so Instance must be set and must
            // hold at least one tip. Integer Range excludes its upper bound, so this gives an
            // index from 0 to Count-1.
            int which = UnityEngine.Random.Range( 0, Instance.tips.Count );
            return Instance.tips[which].message;
        }
    }
}
