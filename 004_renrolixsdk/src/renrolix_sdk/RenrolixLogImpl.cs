/*
 * Passes native log messages to a user IRenrolixLogger. The constructor registers this object with
 * RenrolixLog, and OnRenrolixLog reads the ANSI message and forwards it with its level. Messages
 * that arrive while no logger is set are dropped.
 */
using System;

using System.Runtime.InteropServices;

namespace renrolix {
    internal class RenrolixLogImpl : IRenrolixLog,RenrolixLogInterface {
        public RenrolixLogImpl() {
            renrolixLog_ = new RenrolixLog();
            renrolixLog_.SetInterface(this);
        }

        public override void SetRenrolixLogger(IRenrolixLogger logger) {
            renrolixLogger_ = logger;
        }

        public void OnRenrolixLog(int level,IntPtr log) {
            if(renrolixLogger_ == null) {
                return;
            }

            string str = Marshal.PtrToStringAnsi(log);
            renrolixLogger_.Log(level,str);
        }

        public override void Dispose() {
            if(renrolixLog_ != null) {
                // Unlike the auth and client wrappers, this clears the registration made in the
                // constructor before the RenrolixLog is disposed.
                renrolixLog_.SetInterface(null);
                renrolixLog_.Dispose();
                renrolixLog_ = null;
            }

            if(renrolixLogger_ != null) {
                renrolixLogger_ = null;
            }
        }

        RenrolixLog renrolixLog_;
        IRenrolixLogger renrolixLogger_;
    }
}
