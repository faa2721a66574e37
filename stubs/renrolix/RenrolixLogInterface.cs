// Stand-in for the native renrolix library: the log callback interface its C# layer exposes.
using System;

namespace renrolix {
    public interface RenrolixLogInterface {
        void OnRenrolixLog(int level,IntPtr log);
    }
}
