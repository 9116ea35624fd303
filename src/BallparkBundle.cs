/*
 * Groups the stadium, field and skybox prefabs with lightmap textures.
 */
using UnityEngine;

public class BallparkBundle : MonoBehaviour
{
	public GameObject stadiumPrefab;
	public GameObject fieldPrefab;
	public GameObject skyboxPrefab;

	public Texture2D[] lightmapTextures;
}
