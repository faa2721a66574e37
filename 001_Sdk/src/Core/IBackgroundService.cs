using System;

namespace Fenlario.NET.Sdk.Core
{
    /// <summary>
    /// A service that runs for the lifetime of the SDK and is disposed with it.
    /// </summary>
    interface IBackgroundService : IDisposable
    {
    }
}
