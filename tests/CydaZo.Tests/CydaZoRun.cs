using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace CydaZo.Tests;

/// <summary>
/// Runs CydaZo's Program.Main on a temp copy of the stand-in's firmware-update sample hardware, to which
/// fenlario.config.json beside the assemblies points; the store of added device info files is a temp folder too.
/// Tests that use it share that file, so they run one at a time.
/// </summary>
internal sealed class CydaZoRun : IDisposable
{
    /// <summary>
    /// One folder for the whole test process, shared by every run. What is stored there therefore
    /// outlives each test until the process exits.
    /// </summary>
    private static readonly string UserData = Directory.CreateTempSubdirectory("cydazo-userdata-").FullName;

    /// <summary>
    /// A static constructor runs before the first instance is made. The variable is therefore set
    /// before any Program.Main run reads its environment.
    /// </summary>
    static CydaZoRun()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", UserData);
        AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(UserData, true);
    }

    /// <summary>
    /// The edit gets the copied sample's devices array before the copy is written; null keeps the
    /// sample as it is.
    /// </summary>
    public CydaZoRun(Action<JsonArray> edit = null)
    {
        var hardware = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "firmware-update-hardware.json")))!;
        edit?.Invoke(hardware["devices"]!.AsArray());
        // Folder's initializer runs before this constructor body. Hardware therefore already names
        // a path inside this run's own folder, and Dispose removes it.
        File.WriteAllText(this.Hardware, hardware.ToJsonString());
        // Arguments is an absolute path, so Path.Combine with the base directory on the reading
        // side returns it unchanged.
        var settings = new { DeviceConnector = new { Path = Path.Combine(AppContext.BaseDirectory, "fenlario-device-connector"), Arguments = this.Hardware } };
        // This overwrites the one config file beside the assemblies. Two runs at once would point
        // each other at the wrong hardware, which is why the collection below disables parallel
        // runs.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "fenlario.config.json"), JsonSerializer.Serialize(settings));
    }

    public string Folder { get; } = Directory.CreateTempSubdirectory("cydazo-").FullName;

    public string Hardware => Path.Combine(this.Folder, "hardware.json");

    /// <summary>
    /// Program.Main's exit code and what it wrote to the console.
    /// </summary>
    public (int ExitCode, string Output) Run(string commandLine)
    {
        // Both streams go to one writer, so Output keeps error and normal text in the order
        // written. The finally restores them even if Main throws.
        var (stdout, stderr) = (Console.Out, Console.Error);
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            // The command line is split on spaces only. A path or value holding a space becomes
            // two arguments; doubled spaces give no empty ones.
            return (Program.Main(commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries)), output.ToString());
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
    }

    /// <summary>
    /// A firmware zip as the README describes it: buildvector.xml and image.bin.
    /// </summary>
    public string Firmware(int productId, string version)
    {
        // The name comes from the two arguments, and Create mode does not open an existing file.
        // Each product and version pair can be made only once per folder.
        var path = Path.Combine(this.Folder, $"{productId}-{version}.zip");
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        // The writer is closed before the next entry is created, because a zip in Create mode
        // allows only one entry open for writing at a time.
        using (var writer = new StreamWriter(zip.CreateEntry("buildvector.xml").Open()))
        {
            writer.Write($"""<BuildVector ProductId="{productId}" Version="{version}" Languages="1033" Regions="7" TuneRegions="1" />""");
        }

        using var image = zip.CreateEntry("image.bin").Open();
        // For Firmware(9319, "2.0.0") the entry holds "GNFW 9319 2.0.0\n" (16 bytes) and then 300
        // 'x' bytes, 316 in all.
        image.Write(Encoding.ASCII.GetBytes($"GNFW {productId} {version}\n" + new string('x', 300)));
        return path;
    }

    public string Write(string name, string content)
    {
        File.WriteAllText(Path.Combine(this.Folder, name), content);
        return Path.Combine(this.Folder, name);
    }

    /// <summary>
    /// The config file beside the assemblies is left in place and still names this removed hardware
    /// copy until the next run rewrites it.
    /// </summary>
    public void Dispose() => Directory.Delete(this.Folder, true);
}

/// <summary>
/// The name must match the [Collection] attribute of the test classes that use CydaZoRun.
/// </summary>
[CollectionDefinition(nameof(CydaZoRun), DisableParallelization = true)]
public class CydaZoRunCollection
{
}
