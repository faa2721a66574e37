/*
 * A queue of Action work items, with Start and Stop controlling when it runs.
 */
using System;

namespace CydaZo.Helpers
{
    public interface IWorkQueue
    {
        void Start();

        void Stop();

        void AddWork(Action action);
    }
}
