// Stand-in for NGUI's UIRoot: the top of a UI hierarchy with its scaling settings.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Root")]
public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
}
