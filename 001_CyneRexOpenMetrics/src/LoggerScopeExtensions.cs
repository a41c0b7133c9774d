/*
 * Attaches key-value pairs to log scopes. BeginContextScope installs a new ScopeContext both as
 * the current async context and as the logger scope state. AddScopeValues and BeginNamedScope then
 * merge values into that context. Only when no context is current do they open ordinary logger
 * scopes and log a warning.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class LoggerScopeExtensions
{
    public static IDisposable BeginScopes(
        this ILogger logger,
        (string, object)[] propertylist
    )
    {
        // Each pair opens its own scope and the disposables are combined into one; an empty array
        // makes Aggregate throw InvalidOperationException.
        return propertylist
            .Select(pair => logger.BeginScope(pair.Item1, pair.Item2))
            .Aggregate((first, second) => DisposableExtensions.Combine(first, second));
    }

    public static IDisposable BeginContextScope(
        this ILogger logger
    )
    {
        var scope = new ScopeContext();
        AsyncContext.SetCurrent(scope);

        return logger.BeginScope(scope);
    }

    public static IDisposable BeginNamedScope(
        this ILogger logger,
        string key,
        object value
    )
    {
        return logger.AddScopeValues([(key, value)]);
    }

    public static IDisposable AddScopeValues(
        this ILogger logger,
        (string, object)[] propertylist
    )
    {
        if (AsyncContext.GetCurrent() is null)
        {
            return BeginLoggerScopes(logger, propertylist);
        }
        foreach (var pair in propertylist)
        {
            var (key, value) = pair;

            AsyncContext.GetCurrent().AddOrUpdate(key, value, (_, oldValue) =>
            {
                // The same reference or the same ToString keeps the old value, so 1 and "1" count
                // as one. Otherwise values collect into a list: 1 then 2 gives [1, 2], and a later
                // 3 appends to give [1, 2, 3].
                if (oldValue == value || oldValue?.ToString() == value?.ToString())
                    return oldValue;

                if (oldValue is List<object> oldlist)
                {
                    oldlist.Add(value);
                    return oldValue;
                }

                return new List<object> { oldValue, value };
            });
        }

        return AsyncContext.NoopDisposable.Instance;
    }

    private static IDisposable BeginLoggerScopes(
        ILogger logger,
        (string, object)[] propertylist
    )
    {
        var scope = logger.BeginScopes(propertylist);

        logger.LogWarning(StringTable.GetString(489549341));

        return scope;
    }
}
