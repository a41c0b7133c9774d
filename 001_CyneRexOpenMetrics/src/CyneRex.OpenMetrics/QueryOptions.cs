/*
 * Holds paging and ordering options for a query over T: page size, number of items to skip and an
 * ordering function.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

internal sealed class QueryOptions<T>
{
    private ushort _pageSize;

    private uint _skip;

    private Func<IQueryable<T>, IOrderedQueryable<T>> _orderBy;

    /// <summary>
    /// Validation through DataAnnotations rejects a page size of zero.
    /// </summary>
    [Range(1, 65535)]
    public ushort PageSize
    {
        get => _pageSize;
        set => _pageSize = value;
    }

    public uint Skip
    {
        get { return _skip; }
        set { _skip = value; }
    }

    public Func<IQueryable<T>, IOrderedQueryable<T>> OrderBy
    {
        get { return _orderBy; }
        set { _orderBy = value; }
    }
}
