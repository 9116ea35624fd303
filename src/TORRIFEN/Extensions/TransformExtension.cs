/*
 * Extension-method form of TransformHelper.Search.
 */
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class TransformExtension
	{
		public static Transform Search(this Transform t, string name)
		{
			return TransformHelper.Search(t, name);
		}
	}
}
