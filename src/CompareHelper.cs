/*
 * Combines several comparisons into one that tries them in order and returns the first nonzero
 * result, so later comparisons only break ties. With none given, every pair compares as equal.
 */
using System;

public class CompareHelper
{
    public static Comparison<T> CompareMultiple<T>(params Comparison<T>[] comparisons)
    {
        return (x, y) =>
        {
            foreach (Comparison<T> comparison in comparisons)
            {
                int compared = comparison(x, y);
                if (compared != 0)
                {
                    return compared;
                }
            }
            return 0;
        };
    }
}
