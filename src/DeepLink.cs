/*
 * Base class of the deep link types; its string linkType is inherited by all of them.
 */
using System;

public class DeepLink
{
	#region Public members

	public String linkType;

	#endregion
}
