/*
 * Log severity levels, plus an enumeration naming the software stack layers.
 */
namespace Fenlario.NET.Sdk.Core.Types
{
    public enum LogLevel
    {
        Error,
        Warning,
        Info,
        Debug,
    }

    public enum StackLayer
    {
        NativeConsole,
        NetLib,
        Sdk,
    }
}
