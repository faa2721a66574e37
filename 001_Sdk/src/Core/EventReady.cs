/*
 * Carries a version string and an installation flag, settable only inside the SDK assembly.
 */
namespace Fenlario.NET.Sdk.Core
{
    public class EventReady
    {
        public string Version { get; internal set; }
        public bool FenlarioDirectInstalled { get; internal set; }
    }
}
