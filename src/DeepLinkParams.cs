/*
 * Holds up to five string parameters, p1 to p5, each null until set.
 */
using System;

public class DeepLinkParams
{
	#region Attributes

	public String p1;
	public String p2;
	public String p3;
	public String p4;
	public String p5;

	#endregion
}
