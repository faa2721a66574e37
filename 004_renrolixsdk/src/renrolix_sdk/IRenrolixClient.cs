/*
 * Declares the client connection contract: Connect takes an auth name and key, SendData sends raw
 * bytes, and connection events and received data reach an IRenrolixClientCallback set through
 * SetCallback.
 */
using System;

namespace renrolix {
    public interface IRenrolixClientCallback {
        void OnRenrolixClientConnected();
        void OnRenrolixClientConnectFailed(int errorcode);

        /// <summary>
        /// Received data arrives as a string already decoded from UTF-8 bytes.
        /// </summary>
        void OnRenrolixDataReceived(String utf8data);
        void OnRenrolixClientDisconnected();
    }

    public abstract class IRenrolixClient : System.IDisposable
    {
        public abstract bool Connect(String authname,String authkey);

        public abstract bool SendData(byte[] data);

        public abstract void Disconnect();

        public abstract bool IsConnected();

        public abstract bool DispatchCallback();

        public abstract void SetCallback(IRenrolixClientCallback callback);

        public abstract void Dispose();
    }
}
