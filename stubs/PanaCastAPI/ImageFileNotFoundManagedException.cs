// Stand-in for the exception of the same name that Altia's PanaCast SDK throws.
using System;

namespace PanaCastAPI
{
    /// <summary>
    /// The firmware image file does not exist.
    /// </summary>
    public class ImageFileNotFoundManagedException : Exception
    {
        public ImageFileNotFoundManagedException(string message)
            : base(message)
        {
        }
    }
}
