/*
 * Exposes the log settings held by an implementing configuration object.
 */
using CydaZo.Configuration;

namespace CydaZo.Commands
{
    public interface ILogConfiguration
    {
        LogSettings LogSettings { get; }
    }
}
