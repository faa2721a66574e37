// Stand-in for the exception of the same name that Altia's PanaCast SDK throws.
using System;

namespace PanaCastAPI
{
    /// <summary>
    /// The firmware image file is not an image for this camera.
    /// </summary>
    public class InvalidImageFileManagedException : Exception
    {
        public InvalidImageFileManagedException(string message)
            : base(message)
        {
        }
    }
}
