/*
 * A HID report, made of the usage it belongs to plus its raw data bytes.
 */
namespace Fenlario.NET.Sdk.Comm.Hid
{
    public interface IReport
    {
        Usage Usage { get; }

        byte[] Data { get; }
    }
}
