/*
 * Runs queued actions one at a time, in the order they were added, on one long-running background
 * task that Start launches. AddWork may be called before or after Start. Stop sets the exit flag,
 * cancels the blocking wait and discards actions not yet taken.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CydaZo.Helpers
{
    public class WorkQueue : IWorkQueue
    {
        private readonly BlockingCollection<Action> actionQueue;
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly ILogger logger;
        private readonly string name;
        private readonly bool extendedLogging;

        /// <summary>
        /// Read by the worker loop and set only by Stop.
        /// </summary>
        private bool exit;

        public WorkQueue(ILogger logger, string name, bool extendedLogging = true)
        {
            this.logger = logger;
            this.name = name;
            this.extendedLogging = extendedLogging;

            actionQueue = new BlockingCollection<Action>();
            cancellationTokenSource = new CancellationTokenSource();
        }

        public void AddWork(Action action)
        {
            if (extendedLogging)
            {
                logger.LogDebug($"{name}: Adding work to WorkQueue");
            }

            actionQueue.Add(action);
        }

        public void Start()
        {
            logger.LogDebug($"{name}: Starting WorkQueue");

            Task.Factory.StartNew(() =>
            {
                while (!exit)
                {
                    try
                    {
                        // Blocks until an action arrives. Stop's cancellation makes this call
                        // throw, and with exit set the catch logs the cancellation and the loop
                        // ends.
                        Action action = actionQueue.Take(cancellationTokenSource.Token);
                        if (action != null)
                        {
                            if (extendedLogging)
                            {
                                logger.LogDebug($"{name}: got work");
                            }

                            action();
                        }
                    }
                    catch (Exception)
                    {
                        if (exit)
                        {
                            logger.LogDebug($"{name}: action cancelled - plugin disposed");
                        }
                        else
                        {
                            // An exception from an action while not stopping ends the loop and
                            // faults the task, so later actions are not run. The continuation
                            // below logs it.
                            throw;
                        }
                    }
                }
            }, TaskCreationOptions.LongRunning).ContinueWith(
                t => logger.LogError(t.Exception, $"{name}: Got an exception"),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Stop()
        {
            logger.LogDebug($"{name}: Stopping WorkQueue");
            exit = true;
            cancellationTokenSource.Cancel();

            // Pending actions are removed without being run.
            while (actionQueue.Count != 0)
            {
                actionQueue.TryTake(out _);
            }
        }
    }
}
