/*
 * Stores time-stamped samples of any value type and evaluates them at a time t by interpolating
 * between the two surrounding samples with the subclass's Lerp. Outside the sampled range it
 * clamps to the first or last value. AddPoint only appends, so points must be added in ascending t
 * for Evaluate to find the right segment. CompressInterval replaces the samples with a copy taken
 * every interval and drops runs of repeated values, judged by the subclass's Equals. The
 * subclasses supply Lerp and equality for float, int, Vector3 and Quaternion.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows you to create a curve with non-interpolatable types.
/// Simply subclass this and implement custom Lerp and Equals functions.
/// To compress the curve for runtime use, call CompressInterval. This will resample it using the specified interval,
/// removing any repeated values.
/// </summary>
public abstract class DataCurve<T>
{
    public class Sample
    {
        public float t;
        public T d;

        public Sample()
        {
        }

        public Sample(float t, T d)
        {
            this.t = t;
            this.d = d;
        }
    }

    protected abstract T Lerp(T from, T to, float t);
    protected abstract bool Equals(T a, T b);

    public List<Sample> samples = new List<Sample>();

    public DataCurve()
    {

    }

    public void AddPoint(float t, T data)
    {
        samples.Add(new Sample(t, data));
    }

    /// <summary>
    /// Scans adjacent pairs in order, and each segment is half-open [t0, t1). Example: a FloatCurve
    /// with samples (0, 0) and (10, 100) at t = 2.5 gives InverseLerp 0.25 and a value of 25. Any t
    /// at or beyond 10 returns 100, and an empty curve returns default(T).
    /// </summary>
    public T Evaluate(float t)
    {
        int count = samples.Count;
        if (count == 0)
        {
            return default(T);
        }

        Sample sample = samples[0];
        if (t <= sample.t)
        {
            return sample.d;
        }

        Sample sample2 = null;
        for (int i = 1; i < count; i++)
        {
            sample = samples[i - 1];
            sample2 = samples[i];
            if (sample.t <= t && t < sample2.t)
            {
                float hermiteT = Mathf.InverseLerp(sample.t, sample2.t, t);
                return Lerp(sample.d, sample2.d, hermiteT);
            }
        }

        return samples[count - 1].d;
    }

    public void CompressInterval(float interval)
    {
        if (samples.Count == 0)
        {
            return;
        }

        // When every value is the same, one sample is enough, because Evaluate clamps to it for
        // every t.
        if (AllEqual(samples))
        {
            Sample sample = samples[0];
            samples.Clear();
            samples.Add(sample);
            return;
        }

        samples = Resample(interval);
    }

    private bool AllEqual(List<Sample> samples)
    {
        int count = samples.Count;
        for (int i = 1; i < count; i++)
        {
            if (!Equals(samples[i].d, samples[i - 1].d))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the current samples through Evaluate while building a separate list, so the originals
    /// stay intact until CompressInterval assigns the result. interval must be positive, or the
    /// loop below never ends.
    /// </summary>
    private List<Sample> Resample(float interval)
    {
        int count = samples.Count;

        float firstSampleTime = samples[0].t + interval;
        float lastSampleTime = samples[count - 1].t;
        List<Sample> resampled = new List<Sample>();

        // Always start and end at the same values.
        resampled.Add(samples[0]);
        // Inner samples fall strictly after the first time and strictly before the last, so the
        // original end samples are not duplicated.
        for (float t = firstSampleTime; t < lastSampleTime; t += interval)
        {
            resampled.Add(new Sample(t, Evaluate(t)));
        }
        resampled.Add(samples[count - 1]);

        // Eliminate any unnecessary data repetition.
        int i = 1;
        // Removes the middle entry of any run of three equal values. Index 0 and the last two
        // entries are never removed. Example: interval 1 over (0,0), (2,0), (4,4) resamples to
        // 0@0, 0@1, 0@2, 2@3, 4@4, and only 0@1 is removed.
        while (i < resampled.Count - 2)
        {
            if (Equals(resampled[i - 1].d, resampled[i].d) &&
                Equals(resampled[i].d, resampled[i + 1].d))
            {
                resampled.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        return resampled;
    }
}

public class FloatCurve : DataCurve<float>
{
    public FloatCurve()
    {
    }

    protected override float Lerp(float from, float to, float t)
    {
        return Mathf.Lerp(from, to, t);
    }

    protected override bool Equals(float a, float b)
    {
        return a == b;
    }

    public void AddPoints(List<Point2> points)
    {
        foreach (Point2 point in points)
            AddPoint(point.x, point.y);
    }

    public static FloatCurve FromPoints(List<Point2> points)
    {
        FloatCurve curve = new FloatCurve();
        curve.AddPoints(points);
        return curve;
    }
}

public class IntCurve : DataCurve<int>
{
    public IntCurve()
    {
    }

    protected override int Lerp(int from, int to, float t)
    {
        // The cast truncates toward zero, so halfway from 0 to 3 gives 1.
        return (int)Mathf.Lerp(from, to, t);
    }

    protected override bool Equals(int a, int b)
    {
        return a == b;
    }

    public void AddPoints(List<Point2> points)
    {
        foreach(Point2 point in points)
            AddPoint(point.x, (int)point.y);
    }

    /// <summary>
    /// Takes an int time and widens it to float for the base evaluation.
    /// </summary>
    public new int Evaluate(int t)
    {
        return base.Evaluate(t);
    }

    public static IntCurve FromPoints(List<Point2> points)
    {
        IntCurve curve = new IntCurve();
        curve.AddPoints(points);
        return curve;
    }
}

public class Vector3Curve : DataCurve<Vector3>
{
    public Vector3Curve()
    {
    }

    protected override Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return Vector3.Lerp(from, to, t);
    }

    protected override bool Equals(Vector3 a, Vector3 b)
    {
        // Unity's Vector3 == is approximate, so nearly identical values count as repeats during
        // compression.
        return a == b;
    }
}

public class QuaternionCurve : DataCurve<Quaternion>
{
    public QuaternionCurve()
    {
    }

    protected override Quaternion Lerp(Quaternion from, Quaternion to, float t)
    {
        return Quaternion.Slerp(from, to, t);
    }

    protected override bool Equals(Quaternion a, Quaternion b)
    {
        // Unity's Quaternion == compares the dot product against a tolerance, so nearly identical
        // rotations count as repeats.
        return a == b;
    }
}
