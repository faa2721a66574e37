// Stand-in for the native renrolix library's log: every log line the native side writes (auth, client,
// server) is handed at once, as an ANSI C string, to each attached log's interface.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace renrolix {
    public class RenrolixLog : IDisposable {
        internal const int Info = 1;
        internal const int Warning = 2;

        public RenrolixLog() {
            lock(logs_) {
                logs_.Add(this);
            }
        }

        public void SetInterface(RenrolixLogInterface logInterface) {
            logInterface_ = logInterface;
        }

        public void Dispose() {
            lock(logs_) {
                logs_.Remove(this);
            }
            logInterface_ = null;
        }

        internal static void Write(int level,string line) {
            RenrolixLog[] logs;
            lock(logs_) {
                logs = logs_.ToArray();
            }

            IntPtr ptr = Marshal.StringToHGlobalAnsi(line);
            try {
                foreach(RenrolixLog log in logs) {
                    log.logInterface_?.OnRenrolixLog(level,ptr);
                }
            } finally {
                Marshal.FreeHGlobal(ptr);
            }
        }

        static readonly List<RenrolixLog> logs_ = new List<RenrolixLog>();
        RenrolixLogInterface logInterface_;
    }
}
