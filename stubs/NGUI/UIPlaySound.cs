// Stand-in for NGUI's UIPlaySound: plays its clip as a UI sound.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	public void Play()
	{
		NGUITools.PlaySound(audioClip);
	}
}
