// Stand-in for the renrolix server the native client talks to: a small in-process replacement that
// admits only credentials the auth stand-in issued and sends every message it receives back unchanged.
using System;

namespace renrolix {
    internal static class RenrolixServer {
        public static bool Accept(string name,string key) {
            if(!RenrolixAuth.IsIssued(name,key)) {
                RenrolixLog.Write(RenrolixLog.Warning,$"server: refused {name}: credentials were not issued");
                return false;
            }

            RenrolixLog.Write(RenrolixLog.Info,$"server: accepted {name}");
            return true;
        }

        public static void Receive(string name,byte[] data,Action<byte[]> reply) {
            RenrolixLog.Write(RenrolixLog.Info,$"server: received {data.Length} bytes from {name}, echoing them");
            reply(data);
        }

        public static void Leave(string name) {
            RenrolixLog.Write(RenrolixLog.Info,$"server: {name} left");
        }
    }
}
