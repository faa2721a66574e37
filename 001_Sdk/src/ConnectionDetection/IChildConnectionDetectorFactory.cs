/*
 * Builds a child connection detector for the connection described by a parent event.
 */
namespace Fenlario.NET.Sdk.ConnectionDetection
{
    interface IChildConnectionDetectorFactory
    {
        IChildConnectionDetector CreateDetectorForParent(IConnectionEvent parentEvent);
    }
}
