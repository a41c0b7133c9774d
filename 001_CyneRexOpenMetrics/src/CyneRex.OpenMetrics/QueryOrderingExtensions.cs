/*
 * Sorts a query by a key in a chosen direction.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

internal static class QueryOrderingExtensions
{
    public static IOrderedQueryable<TSource> OrderByDirection<TSource, TKey>(this IQueryable<TSource> source, Expression<Func<TSource, TKey>> keySelector, SortDirection direction)
    {
        // Every direction other than Ascending sorts descending, so any added SortDirection value
        // would also sort descending.
        if (direction != SortDirection.Ascending)
        {
            return Queryable.OrderByDescending(source, keySelector);
        }

        return Queryable.OrderBy(source, keySelector);
    }
}
