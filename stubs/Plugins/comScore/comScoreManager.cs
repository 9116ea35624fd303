// Stand-in for the comScore analytics SDK (comScoreManager): Init is only logged.
using UnityEngine;

public static class comScoreManager
{
	public static void Init()
	{
		Debug.Log("[comScore] Init");
	}
}
