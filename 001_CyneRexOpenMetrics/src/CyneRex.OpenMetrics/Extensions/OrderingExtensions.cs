/*
 * Sorts a sequence by a selected key in the requested direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class OrderingExtensions
{
    public static IOrderedEnumerable<TSource> OrderBySelector<TSource, TKey>(this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector, SortDirection orderDirection)
    {
        // Any value other than Ascending, including undefined enum values, sorts descending.
        return orderDirection switch
        {
            SortDirection.Ascending => source.OrderBy(keySelector),
            _ => source.OrderByDescending(keySelector)
        };
    }
}
