/*
 * Maps each PlayerHairType value to one of three prefab references assigned on the component; any
 * other value yields null.
 */
using UnityEngine;

public class AvatarHairCatalog : MonoBehaviour
{
	public GameObject afro;
	public GameObject flattop;
	public GameObject spikey;

	public GameObject GetPrefab(PlayerHairType playerHairType)
	{
		switch(playerHairType)
		{
		case PlayerHairType.Afro:
			return afro;

		case PlayerHairType.Flattop:
			return flattop;

		case PlayerHairType.Spikey:
			return spikey;

		default:
			return null;
		}
	}
}
