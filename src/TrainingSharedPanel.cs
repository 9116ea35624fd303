using UnityEngine;

/// <summary>
/// Shared training panel with no references or behaviour of its own yet.
/// </summary>
public class TrainingSharedPanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	#endregion

	#region Private Data

	#endregion

	#region Public Interface


	#endregion
}
