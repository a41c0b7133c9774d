using System.Collections.Concurrent;

internal enum ErrorCode
{
    Unknown,
    BadRequest,
    Timeout,
    InternalError,
}

internal enum ErrorCategory
{
    BadRequest,
    ValidationError,
    PatchError,
    Timeout,
    ServerError,
}

// Описание одной ошибки, которое ExceptionMapping строит из исключения
internal sealed class ErrorDetail
{
    public ErrorCode Code;

    public string Message;

    public object Details;
}

internal sealed class ErrorRecord<T1, T2, T3>
{
    public ErrorRecord(T1 code, T2 property, T3 severity)
    {
        Code = code;
        Property = property;
        Severity = severity;
    }

    public T1 Code { get; }

    public T2 Property { get; }

    public T3 Severity { get; }
}

internal enum SortDirection
{
    Ascending,
    Descending,
}

internal enum LogVerbosity
{
    Disabled,
    Enabled,
}

// Значения области логирования, которые накапливает AddScopeValues
internal sealed class ScopeContext : ConcurrentDictionary<string, object>
{
}
