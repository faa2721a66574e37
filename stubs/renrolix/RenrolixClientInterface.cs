// Stand-in for the native renrolix library: the client callback interface its C# layer exposes.
using System;

namespace renrolix {
    public interface RenrolixClientInterface {
        void OnRenrolixClientConnected();
        void OnRenrolixClientConnectFailed(int errorcode);
        void OnRenrolixDataReceived(IntPtr data,uint length);
        void OnRenrolixClientDisconnected();
    }
}
