using System;
using System.Collections.Generic;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// Creates the commands the <see cref="CommandLine{TExit}"/> runs.
    /// </summary>
    public abstract class CommandFactory<TExit>
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        /// <summary>
        /// Creates the command of type <paramref name="commandType"/> for the parsed settings in <paramref name="parameters"/>.
        /// </summary>
        public abstract Command<TExit> Create(Type commandType, object parameters);

        /// <summary>
        /// Called after the command has run. What was registered with <see cref="RegisterDisposable"/>
        /// is disposed after this, whether or not it is overridden.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        protected void RegisterDisposable(IDisposable disposable)
        {
            this.disposables.Add(disposable);
        }

        internal void DisposeRegistered()
        {
            foreach (var disposable in this.disposables)
            {
                disposable.Dispose();
            }

            this.disposables.Clear();
        }
    }
}
