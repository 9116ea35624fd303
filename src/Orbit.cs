/*
 * Each frame places this object on a circle in the target's local space. The angle advances at a
 * fixed rate, while radius and height drift smoothly within their ranges.
 */
using UnityEngine;

// This component computes a smooth random orbit around the given target.
public class Orbit : MonoBehaviour
{
    [System.Serializable]
    public struct Range
    {
        public float min;
        public float max;
    }

    public Transform target;
    public Range radiusRange;
    public float radiusSpeed;

    public Range heightRange;
    public float heightSpeed;

    public float angleSpeed;

    float angle;

    void Start()
    {
        Debug.Log("Bone count: " + QualitySettings.blendWeights);
    }

    void Update()
    {
        if (target)
        {
            angle += Time.deltaTime * angleSpeed * Mathf.Deg2Rad;
            // Sampling Perlin noise along separate axes lets radius and height vary independently;
            // the speed fields set how fast the noise is traversed.
            float radius = Mathf.Lerp(radiusRange.min, radiusRange.max, Mathf.PerlinNoise(Time.time * radiusSpeed, 0));
            float height = Mathf.Lerp(heightRange.min, heightRange.max, Mathf.PerlinNoise(0, Time.time * heightSpeed));
            Vector3 pos = new Vector3(Mathf.Cos(angle) * radius, height, Mathf.Sin(angle) * radius);
            transform.position = target.TransformPoint(pos);
        }
    }
}
