// Stand-in for NGUI's UIPlaySound: plays its clip as a UI sound.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Play Sound")]
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	public void Play()
	{
		NGUITools.PlaySound(audioClip);
	}
}
