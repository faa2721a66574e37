// Stand-in for the native renrolix library: the auth callback interface its C# layer exposes.
using System;

namespace renrolix {
    public interface RenrolixAuthInterface {
        void OnRenrolixAuth(IntPtr name,IntPtr key);
        void OnRenrolixAuthFailed(int errorcode);
    }
}
