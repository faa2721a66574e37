using System.Threading.Tasks;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// A batch of Set and Execute calls on the properties of one device, sent on <see cref="Commit"/>; those that
    /// need config mode are sent between enter and end config mode.
    /// </summary>
    public interface IPropertyTransaction
    {
        bool MayResetDevice();

        /// <summary>
        /// Returns a transaction so calls can be chained; nothing reaches the device before Commit.
        /// </summary>
        IPropertyTransaction Set(string property, PropertyValue value);

        IPropertyTransaction Execute(string property);

        Task Commit();
    }
}
