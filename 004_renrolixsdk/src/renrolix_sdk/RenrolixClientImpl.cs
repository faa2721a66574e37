/*
 * Adapts the native-facing RenrolixClient to the public IRenrolixClient API. Managed strings and
 * byte arrays are copied into unmanaged buffers for each call and freed right after it. The
 * constructor registers this object with RenrolixClient, so connection events and received data
 * come back through the On* methods. Those methods forward to the user callback, or drop the event
 * when none is set. After Dispose, Connect, SendData and IsConnected return false.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;

namespace renrolix {
    internal class RenrolixClientImpl : IRenrolixClient, RenrolixClientInterface {
        public RenrolixClientImpl() {
            renrolixClient_ = new RenrolixClient();
            renrolixClient_.SetInterface(this);
        }

        public override bool Connect(string authname, string authkey) {
            if(renrolixClient_ == null) {
                return false;
            }

            bool ret = false;

            // Both strings are copied into unmanaged ANSI buffers that live only for the Connect
            // call. The finally block frees them even if Connect throws, so any pointer kept after
            // Connect returns would refer to freed memory.
            IntPtr authname_ptr = Marshal.StringToHGlobalAnsi(authname);
            IntPtr authkey_ptr = Marshal.StringToHGlobalAnsi(authkey);

            try {
                ret = renrolixClient_.Connect(authname_ptr,authkey_ptr);
            } finally {
                Marshal.FreeHGlobal(authname_ptr);
                Marshal.FreeHGlobal(authkey_ptr);
            }

            return ret;
        }

        /// <summary>
        /// Data must not be null, because data.Length is read before any native call is made.
        /// </summary>
        public override bool SendData(byte[] data) {
            if(renrolixClient_ == null) {
                return false;
            }

            bool ret = false;

            // null終端を含めて取得する.
            IntPtr ptr = Marshal.AllocHGlobal(data.Length + 1);
            Marshal.Copy(data,0,ptr,data.Length);
            // The length passed excludes the terminator. For 3 bytes, 4 are allocated, offset 3 is
            // set to zero and SendData receives 3.
            Marshal.WriteByte(ptr,data.Length,0);

            try {
                ret = renrolixClient_.SendData(ptr,(uint)data.Length);
            } finally {
                Marshal.FreeHGlobal(ptr);
            }

            return ret;
        }

        public override void Disconnect() {
            if(renrolixClient_ == null) {
                return;
            }

            renrolixClient_.Disconnect();
        }

        public override bool IsConnected() {
            if(renrolixClient_ == null) {
                return false;
            }

            return renrolixClient_.IsConnected();
        }

        public override bool DispatchCallback() {
            if(renrolixClient_ == null) {
                return false;
            }

            return renrolixClient_.DispatchCallback();
        }

        public override void SetCallback(IRenrolixClientCallback callback) {
            clientCallback_ = callback;
        }

        public void OnRenrolixClientConnected() {
            if(clientCallback_ == null) {
                return;
            }

            clientCallback_.OnRenrolixClientConnected();
        }

        public void OnRenrolixClientConnectFailed(int errorcode) {
            if(clientCallback_ == null) {
                return;
            }

            clientCallback_.OnRenrolixClientConnectFailed(errorcode);
        }

        /// <summary>
        /// Length is a byte count, not a character count. A single character encoded as 3 UTF-8
        /// bytes arrives with length 3 and yields a one-character string.
        /// </summary>
        public void OnRenrolixDataReceived(IntPtr data,uint length) {
            if(clientCallback_ == null) {
                return;
            }

            string str = PtrToStringUtf8(data,(int)length);

            clientCallback_.OnRenrolixDataReceived(str);
        }

        public void OnRenrolixClientDisconnected() {
            if(clientCallback_ == null) {
                return;
            }

            clientCallback_.OnRenrolixClientDisconnected();
        }


        public override void Dispose() {
            if(renrolixClient_ != null) {
                // セッションの削除.
                renrolixClient_.Dispose();
                renrolixClient_ = null;
            }

            if(clientCallback_ != null) {
                clientCallback_ = null;
            }
        }

        /// <summary>
        /// Exactly length bytes are copied, so the native buffer needs no terminator. A length of
        /// zero returns an empty string without reading ptr at all.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr,int length) {
            if(length == 0) {
                return "";
            }
            byte[] array = new byte[length];
            Marshal.Copy(ptr,array,0,length);

            return Encoding.UTF8.GetString(array);
        }

        RenrolixClient renrolixClient_;
        IRenrolixClientCallback clientCallback_;
    }
}
