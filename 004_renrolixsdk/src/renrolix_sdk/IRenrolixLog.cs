/*
 * Declares the logging contract: an IRenrolixLog owner passes log messages, each with an integer
 * level, to a settable IRenrolixLogger.
 */
using System;

namespace renrolix {
    public interface IRenrolixLogger {
        void Log(int level,string log);
    }

    public abstract class IRenrolixLog : System.IDisposable {
        public abstract void SetRenrolixLogger(IRenrolixLogger callback);

        public abstract void Dispose();
    }
}
