using System;
using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.Core.Types
{
    /// <summary>
    /// Unlike plain IApi, the caller starts monitoring explicitly and disposes the API when
    /// finished.
    /// </summary>
    public interface IManualApi : IApi, IDisposable
    {
        /// <summary>
        /// Starts monitoring the environment for Fenlario devices.
        /// </summary>
        Task Start();
    }
}
