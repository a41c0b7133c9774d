/*
 * Folds an array of values into one int, starting from OffsetBasis, by xoring in each value's hash
 * and then multiplying by Prime, in the FNV-1a pattern. Nulls still advance the hash, strings use
 * their own hash, and other sequences are first folded element by element.
 */
using System.Collections;
using System.Linq;

internal static class FnvHashing
{
    public static readonly int OffsetBasis = -2128831035;
    public static readonly int Prime = 16777619;

    public static int ComputeHash(object[] items)
    {
        return items.Aggregate(OffsetBasis, (hash, item) =>
        {
            // A null only multiplies, so it still changes the result: [null, x] folds differently
            // from [x].
            if (item == null) return (hash * Prime);

            // Tested before IEnumerable because a string is also a sequence of chars.
            if (item is string text)
                return (hash ^ text.GetHashCode()) * Prime;

            if (item is IEnumerable sequence)
                return (hash ^ ComputeHash(sequence)) * Prime;

            return (hash ^ item.GetHashCode()) * Prime;
        });
    }

    private static int ComputeHash(IEnumerable items)
    {
        // OfType drops null elements, and nested items use plain GetHashCode with no further
        // recursion.
        return items.OfType<object>().Aggregate(OffsetBasis, (hash, item) =>
        {
            return (hash ^ HashItem(item)) * Prime;
        });
    }

    private static int HashItem(object item)
    {
        return item.GetHashCode();
    }
}
