// Stand-in for the return codes of the CSR BlueCore PS-key library.
namespace BluecorePsKeyApi
{
    /// <summary>
    /// The result of a PS-key operation.
    /// </summary>
    public enum ReturnCode
    {
        Success,
        NoDeviceFound
    }
}
