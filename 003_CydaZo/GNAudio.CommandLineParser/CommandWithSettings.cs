using System;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// A command whose options are the attributed properties of <typeparamref name="TSettings"/>.
    /// Override one of the two <c>Invoke</c> methods.
    /// </summary>
    public abstract class Command<TExit, TSettings> : Command<TExit>
        where TSettings : class, new()
    {
        public virtual TExit Invoke(TSettings settings)
        {
            throw new NotImplementedException();
        }

        public virtual TExit Invoke(TSettings settings, string[] args)
        {
            return this.Invoke(settings);
        }

        internal sealed override TExit Execute(object settings, string[] args)
        {
            return this.Invoke((TSettings)settings, args);
        }
    }
}
