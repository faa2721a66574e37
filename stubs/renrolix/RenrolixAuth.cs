// Stand-in for the native renrolix library's auth session; the sign-in service behind it is a plain
// stand-in too: TryAuth signs in the current user and issues a fresh key, which is remembered so that
// the server stand-in admits those credentials (and no others).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace renrolix {
    public class RenrolixAuth : IDisposable {
        const int ErrorNoUser = 1;

        public void SetInterface(RenrolixAuthInterface authInterface) {
            callbacks_.Interface = authInterface;
        }

        public bool TryAuth() {
            string name = Environment.UserName;
            if(string.IsNullOrEmpty(name)) {
                RenrolixLog.Write(RenrolixLog.Warning,"auth: no user to sign in");
                callbacks_.Post(i => i.OnRenrolixAuthFailed(ErrorNoUser));
                return true;
            }

            string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock(issued_) {
                issued_.Add((name,key));
            }
            RenrolixLog.Write(RenrolixLog.Info,$"auth: signed in {name}, key issued");

            callbacks_.Post(i => {
                IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
                IntPtr keyPtr = Marshal.StringToHGlobalAnsi(key);
                try {
                    i.OnRenrolixAuth(namePtr,keyPtr);
                } finally {
                    Marshal.FreeHGlobal(namePtr);
                    Marshal.FreeHGlobal(keyPtr);
                }
            });
            return true;
        }

        public bool DispatchCallback() {
            return callbacks_.Dispatch();
        }

        public void Dispose() {
            callbacks_.Clear();
        }

        internal static bool IsIssued(string name,string key) {
            lock(issued_) {
                return issued_.Contains((name,key));
            }
        }

        static readonly HashSet<(string,string)> issued_ = new HashSet<(string,string)>();
        readonly CallbackQueue<RenrolixAuthInterface> callbacks_ = new CallbackQueue<RenrolixAuthInterface>();
    }
}
