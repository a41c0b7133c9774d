/*
 * Finds the innermost exception of a chain.
 */
using System;

internal static class ExceptionExtensions
{
    public static Exception GetRootException(this Exception exception)
    {
        Exception result = exception;
        // Follows InnerException until it is null; calling this on a null exception throws here.
        while (result.InnerException != null)
        {
            result = result.InnerException;
        }

        return result;
    }
}
