// Stand-in for Prime31's Facebook plugin (FacebookCombo): init is only logged.
using UnityEngine;

namespace Prime31
{
	public static class FacebookCombo
	{
		public static void init()
		{
			Debug.Log("[Facebook] init");
		}
	}
}
