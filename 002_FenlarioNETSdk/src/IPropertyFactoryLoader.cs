using System.IO;
using System.Threading.Tasks;
using NuGet.Versioning;

namespace Fenlario.NET.Sdk.Properties
{
    /// <summary>
    /// Loads property definitions and creates property factories from them.
    /// </summary>
    public interface IPropertyFactoryLoader
    {
        Task<SemanticVersion> GetSchemaVersion();

        Task<IPropertyFactory> Create();

        /// <summary>
        /// The definition stream is read to build the factory.
        /// </summary>
        Task<IPropertyFactory> Create(Stream definition);

        Task<IPropertyFactory> CreateFromText(string definition);

        Task<IPropertyFactory> CreateFromFile(string definitionPath);
    }
}
