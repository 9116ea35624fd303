/*
 * Loads a JSON text asset from Resources and decodes it into T with Prime31's Json.
 */
using Prime31;
using UnityEngine;

public static class JsonHelper
{
	public static T LoadFromResource<T>(string resourcePath) where T : new()
	{
		TextAsset asset = Resources.Load<TextAsset>(resourcePath);
		return Json.decode<T>(asset.text);
	}
}
