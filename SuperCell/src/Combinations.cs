using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SuperCell;

public enum GenerateOption
{
    WithoutRepetition
}

/// <summary>
/// Enumerates the k-element combinations of a list without repetition, in lexicographic order of
/// the item positions: {a, b, c} with k = 2 gives ab, ac, bc.
/// </summary>
public class Combinations<T> : IEnumerable<IList<T>>
{
    private readonly IList<T> _values;
    private readonly int _lowerIndex;

    public Combinations(IList<T> values, int lowerIndex, GenerateOption type)
    {
        _values = values;
        _lowerIndex = lowerIndex;
    }

    /// <summary>
    /// The number of items the combinations are taken from.
    /// </summary>
    public int UpperIndex => _values.Count;

    public IEnumerator<IList<T>> GetEnumerator()
    {
        int n = _values.Count, k = _lowerIndex;
        if (k < 0 || k > n)
            yield break;
        var index = Enumerable.Range(0, k).ToArray();
        while (true)
        {
            yield return index.Select(i => _values[i]).ToList();
            // Advance the rightmost position that can still move, and reset those after it.
            int j = k - 1;
            while (j >= 0 && index[j] == n - k + j)
                j--;
            if (j < 0)
                yield break;
            index[j]++;
            for (int m = j + 1; m < k; m++)
                index[m] = index[m - 1] + 1;
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
