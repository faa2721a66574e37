/*
 * NACK exception for requests the device does not implement, with a default message when none is
 * given.
 */
namespace Fenlario.NET.Sdk.VELDAZO;

internal sealed class UnsupportedRequestException : NackException
{
    internal UnsupportedRequestException(Types.NackSubcommand nack, string message = null) : base(nack, message ?? "The device doesn't implement this feature")
    {
    }

    internal UnsupportedRequestException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
