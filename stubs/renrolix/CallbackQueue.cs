// Stand-in for the native renrolix library: its callback queue. Events are queued as they happen and
// handed, in order, to the registered interface on the thread that calls DispatchCallback.
using System;
using System.Collections.Concurrent;

namespace renrolix {
    internal class CallbackQueue<TInterface> where TInterface : class {
        public TInterface Interface { get; set; }

        public void Post(Action<TInterface> callback) {
            queue_.Enqueue(callback);
        }

        // Returns whether a callback was taken off the queue.
        public bool Dispatch() {
            if(!queue_.TryDequeue(out Action<TInterface> callback)) {
                return false;
            }

            TInterface target = Interface;
            if(target != null) {
                callback(target);
            }
            return true;
        }

        public void Clear() {
            Interface = null;
            queue_.Clear();
        }

        readonly ConcurrentQueue<Action<TInterface>> queue_ = new ConcurrentQueue<Action<TInterface>>();
    }
}
