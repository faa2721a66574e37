/*
 * Static factory and teardown functions that create the internal implementations behind the public
 * abstract types, plus a function returning the SDK version constant.
 */
namespace renrolix {
    public struct RenrolixProp {
        public const string AppVersion = "1.0.0.83";
        public const string CurrentYear = "2024";
    }

    public static class RenrolixHelper {
        public static string RenrolixSdkVerison() {
            return RenrolixProp.AppVersion;
        }

        public static IRenrolixLog CreateRenrolixLog() {
            return new RenrolixLogImpl();
        }

        /// <summary>
        /// Disposes the object. Setting the parameter to null clears only this local copy, so the
        /// caller's variable still refers to the disposed object and should be dropped by the
        /// caller.
        /// </summary>
        public static void DestroyRenrolixLog(IRenrolixLog renrolixLog) {
            if(renrolixLog != null) {
                renrolixLog.Dispose();
                renrolixLog = null;
            }
        }

        public static IRenrolixAuth CreateRenrolixAuth() {
            return new RenrolixAuthImpl();
        }

        /// <summary>
        /// Same pattern as DestroyRenrolixLog: Dispose is called and the caller's reference is left
        /// unchanged.
        /// </summary>
        public static void DestroyRenrolixAuth(IRenrolixAuth renrolixAuth) {
            if(renrolixAuth != null) {
                renrolixAuth.Dispose();
                renrolixAuth = null;
            }
        }

        public static IRenrolixClient CreateRenrolixClient() {
            return new RenrolixClientImpl();
        }

        /// <summary>
        /// Same pattern as the other Destroy methods: after this, the client's methods return
        /// false.
        /// </summary>
        public static void DestroyRenrolixClient(IRenrolixClient renrolixClient) {
            if(renrolixClient != null) {
                renrolixClient.Dispose();
                renrolixClient = null;
            }
        }
    }
}
