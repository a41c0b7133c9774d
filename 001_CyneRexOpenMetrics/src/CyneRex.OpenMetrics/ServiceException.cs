/*
 * Carries an ErrorCode alongside the usual exception message and inner exception.
 */
using System;

internal sealed class ServiceException : Exception
{
    private readonly ErrorCode _code;

    /// <summary>
    /// Wraps a plain message with ErrorCode.Unknown.
    /// </summary>
    public static ServiceException FromMessage(string msg)
    {
        return new ServiceException(ErrorCode.Unknown, msg);
    }

    public ErrorCode GetCode()
    {
        return _code;
    }

    /// <summary>
    /// Leaves the message at the Exception default.
    /// </summary>
    public ServiceException(ErrorCode code)
    {
        _code = code;
    }

    public ServiceException(ErrorCode code, string message)
        : base(message)
    {
        _code = code;
    }

    public ServiceException(ErrorCode code, string message, Exception innerException)
        : base(message, innerException)
    {
        _code = code;
    }
}
