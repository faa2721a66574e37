using System;

namespace GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching
{
    /// <summary>
    /// A value that may be absent; <c>null</c> and <c>default</c> are absent.
    /// </summary>
    public readonly struct Option<T>
    {
        private readonly T value;
        private readonly bool hasValue;

        public Option(T value)
        {
            this.value = value;
            this.hasValue = value != null;
        }

        public void WhenSome(Action<T> action)
        {
            if (this.hasValue)
            {
                action(this.value);
            }
        }
    }
}
