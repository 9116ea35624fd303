/*
 * Keeps a list of asset bundle records keyed by path, each with a version, CRC and size, and
 * converts the whole set to and from JSON. Lookups scan the list, and FindOrCreate adds a record
 * with zeroed fields when the path is new.
 */
using System.Collections.Generic;

public class AssetBundleConfig
{
    public static AssetBundleConfig instance;

    public List<AssetBundleInfo> assetBundleInfoList = new List<AssetBundleInfo>();

    public AssetBundleInfo Find(string path)
    {
        // A linear scan with exact, case-sensitive string equality. The first match wins, so if a
        // path was added twice directly to the list, only its earlier record is ever returned.
        foreach (AssetBundleInfo assetBundleInfo in assetBundleInfoList)
        {
            if (assetBundleInfo.path == path)
            {
                return assetBundleInfo;
            }
        }
        return null;
    }

    public AssetBundleInfo FindOrCreate(string path)
    {
        AssetBundleInfo assetBundleInfo = Find(path);
        if (assetBundleInfo == null)
        {
            assetBundleInfo = Create(path);
        }
        return assetBundleInfo;
    }

    AssetBundleInfo Create(string path)
    {
        AssetBundleInfo assetBundleInfo = new AssetBundleInfo();
        assetBundleInfo.path = path;
        assetBundleInfoList.Add(assetBundleInfo);
        return assetBundleInfo;
    }

    public class AssetBundleInfo
    {
        public string    path;
        public int       version;
        public uint      crc;
        public long      size;
    }

    public static AssetBundleConfig DecodeJson(string json)
    {
        return Prime31.Json.decode<AssetBundleConfig>(json);
    }

    public string EncodeJson()
    {
        return Prime31.JsonFormatter.prettyPrint(Prime31.Json.encode(this));
    }
}
