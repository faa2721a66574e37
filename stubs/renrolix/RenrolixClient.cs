// Stand-in for the native renrolix library's client session. It talks to RenrolixServer, a small
// in-process replacement of the renrolix server; results arrive as queued callbacks (DispatchCallback).
using System;
using System.Runtime.InteropServices;

namespace renrolix {
    public class RenrolixClient : IDisposable {
        const int ErrorNotIssued = 1;

        public void SetInterface(RenrolixClientInterface clientInterface) {
            callbacks_.Interface = clientInterface;
        }

        // Starts a connect; the result arrives as OnRenrolixClientConnected or OnRenrolixClientConnectFailed.
        public bool Connect(IntPtr authname,IntPtr authkey) {
            if(name_ != null) {
                return false;
            }

            string name = Marshal.PtrToStringAnsi(authname);
            string key = Marshal.PtrToStringAnsi(authkey);
            if(!RenrolixServer.Accept(name,key)) {
                callbacks_.Post(i => i.OnRenrolixClientConnectFailed(ErrorNotIssued));
                return true;
            }

            name_ = name;
            RenrolixLog.Write(RenrolixLog.Info,$"client: connected as {name}");
            callbacks_.Post(i => i.OnRenrolixClientConnected());
            return true;
        }

        public bool SendData(IntPtr data,uint length) {
            if(name_ == null) {
                return false;
            }

            byte[] bytes = new byte[length];
            Marshal.Copy(data,bytes,0,(int)length);
            RenrolixLog.Write(RenrolixLog.Info,$"client: sent {length} bytes");
            RenrolixServer.Receive(name_,bytes,reply => callbacks_.Post(i => {
                IntPtr ptr = Marshal.AllocHGlobal(Math.Max(reply.Length,1));
                try {
                    Marshal.Copy(reply,0,ptr,reply.Length);
                    i.OnRenrolixDataReceived(ptr,(uint)reply.Length);
                } finally {
                    Marshal.FreeHGlobal(ptr);
                }
            }));
            return true;
        }

        public void Disconnect() {
            if(name_ == null) {
                return;
            }

            RenrolixServer.Leave(name_);
            name_ = null;
            RenrolixLog.Write(RenrolixLog.Info,"client: disconnected");
            callbacks_.Post(i => i.OnRenrolixClientDisconnected());
        }

        public bool IsConnected() {
            return name_ != null;
        }

        public bool DispatchCallback() {
            return callbacks_.Dispatch();
        }

        public void Dispose() {
            Disconnect();
            callbacks_.Clear();
        }

        string name_;
        readonly CallbackQueue<RenrolixClientInterface> callbacks_ = new CallbackQueue<RenrolixClientInterface>();
    }
}
