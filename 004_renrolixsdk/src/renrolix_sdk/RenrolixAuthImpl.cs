/*
 * Adapts the native-facing RenrolixAuth to the public IRenrolixAuth API. The constructor registers
 * this object as RenrolixAuth's interface, so results come back through OnRenrolixAuth and
 * OnRenrolixAuthFailed. Those methods turn raw pointers into strings and pass them on to the
 * user's callback. After Dispose, TryAuth and DispatchCallback return false and results are
 * dropped.
 */
using System;

using System.Runtime.InteropServices;

namespace renrolix {
    internal class RenrolixAuthImpl : IRenrolixAuth, RenrolixAuthInterface {
        public RenrolixAuthImpl() {
            renrolixAuth_ = new RenrolixAuth();
            renrolixAuth_.SetInterface(this);
        }

        public override bool TryAuth() {
            if(renrolixAuth_ == null) {
                return false;
            }

            return renrolixAuth_.TryAuth();
        }

        public override bool DispatchCallback() {
            if(renrolixAuth_ == null) {
                return false;
            }

            return renrolixAuth_.DispatchCallback();
        }

        public override void SetCallback(IRenrolixAuthCallback callback) {
            authCallback_ = callback;
        }


        /// <summary>
        /// Name and key are ANSI C strings. They are read only when a callback is set, so with no
        /// callback the pointers are never dereferenced.
        /// </summary>
        public void OnRenrolixAuth(IntPtr name,IntPtr key) {
            if(authCallback_ == null) {
                return;
            }

            string authName = Marshal.PtrToStringAnsi(name);
            string authKey = Marshal.PtrToStringAnsi(key);
            authCallback_.OnRenrolixAuth(authName,authKey);
        }

        public void OnRenrolixAuthFailed(int errorcode) {
            if(authCallback_ == null) {
                return;
            }

            authCallback_.OnRenrolixAuthFailed(errorcode);
        }

        public override void Dispose() {
            if(renrolixAuth_ != null) {
                // セッションの削除.
                renrolixAuth_.Dispose();
                renrolixAuth_ = null;
            }

            if(authCallback_ != null) {
                authCallback_ = null;
            }
        }

        RenrolixAuth renrolixAuth_;
        IRenrolixAuthCallback authCallback_;
    }
}
