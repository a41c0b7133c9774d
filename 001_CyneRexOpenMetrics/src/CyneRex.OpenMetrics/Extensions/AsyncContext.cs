/*
 * Stores a scope context per asynchronous flow through AsyncLocal, so each call chain sees its own
 * value; also offers a shared no-op disposable.
 */
using System;
using System.Threading;

internal static class AsyncContext
{
    private static readonly AsyncLocal<ScopeContext> _context = new();
    public static ScopeContext GetCurrent() => _context.Value;

    public static void SetCurrent(ScopeContext context) => _context.Value = context;

    internal sealed class NoopDisposable : IDisposable
    {
        public static readonly NoopDisposable Instance = new();
        public void Dispose() { }
    }
}
