/*
 * Declares the authentication contract: a callback that receives either a name and key pair or an
 * error code, and abstract methods to start authentication, dispatch callbacks, set the callback
 * and dispose.
 */
using System;

namespace renrolix {
    public interface IRenrolixAuthCallback {
        void OnRenrolixAuth(String name,String key);
        void OnRenrolixAuthFailed(int errorcode);
    };

    public abstract class IRenrolixAuth: System.IDisposable {
        public abstract bool TryAuth();

        public abstract bool DispatchCallback();

        public abstract void SetCallback(IRenrolixAuthCallback callback);

        public abstract void Dispose();
    }
}
