/*
 * Holds the optional partner key, app id and app name given at initialization, plus a settable
 * debug-logging flag; ConfigValidator checks the three values.
 */
namespace Fenlario.NET.Sdk.Core
{
    public sealed class Config
    {
        public string PartnerKey { get; private set; }
        public string AppId { get; private set; }
        public string AppName { get; private set; }
        public bool DebugLogging { get; set; }

        public Config(string partnerKey = null, string appId = null, string appName = null)
        {
            PartnerKey = partnerKey;
            AppId = appId;
            AppName = appName;
        }
    }
}
