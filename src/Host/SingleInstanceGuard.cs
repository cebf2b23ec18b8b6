using System;
using System.Threading;

namespace WindowsTabletShell.Host;

/// <summary>
/// The process that creates the named mutex is primary; once every handle is closed, the next
/// start creates it anew.
/// </summary>
public sealed class SingleInstanceGuard : IDisposable
{
    private readonly Mutex _mutex;

    public SingleInstanceGuard(string appId)
    {
        _mutex = new Mutex(false, appId, out var createdNew);
        IsPrimary = createdNew;
    }

    public bool IsPrimary { get; }

    public void Dispose() => _mutex.Dispose();
}
