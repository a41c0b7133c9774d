/*
 * Holds the identity provider base address, settable only inside the assembly, and a two-minute
 * default handler lifetime.
 */
using System;

namespace CyneRex.OpenMetrics.Autorization;

public class IdPOptions
{
    private Uri _uri;

    internal TimeSpan HandlerLifetime = TimeSpan.FromMinutes(2);

    public IdPOptions()
    {
    }

    public Uri Uri => _uri;

    internal void SetUri(Uri value)
    {
        _uri = value;
    }
}
