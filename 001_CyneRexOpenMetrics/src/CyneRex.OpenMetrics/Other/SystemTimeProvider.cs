/*
 * Expiry provider whose expiry is always the current UTC time.
 */
using System;

internal sealed class SystemTimeProvider : IExpiryProvider
{
    public DateTimeOffset GetExpiry()
    {
        return DateTimeOffset.UtcNow;
    }
}
