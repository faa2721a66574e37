/*
 * Drives CommandLine<int> through settings classes marked with parameter attributes.
 * CreateCommandLine registers UpdateCommand as the default, ListCommand, a version command and
 * help. Invoke parses the arguments, picks a command, and asks the Factory to create it with the
 * filled settings object. The Factory records each created type, keeps the last settings object
 * for Run to cast and return, and counts disposals through a registered disposable.
 */
using System.Globalization;
using GNAudio.CommandLineParser.Help;
using GNAudio.CommandLineParser.ParameterAttributes;
using Xunit;

namespace GNAudio.CommandLineParser.Tests;

public class CommandLineTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so Created and Disposed start empty every
    /// time.
    /// </summary>
    private readonly Factory factory = new();

    [Fact]
    public void SwitchIsTrueWhenGivenAndInitializersStay()
    {
        // "-F" fills the "f" parameter, so switch names match without regard to case.
        // DeviceInfoXml keeps its initializer because -x is not given.
        var settings = this.Run<UpdateSettings>("-F", "fw.zip", "-esn", "123", "-l");

        Assert.True(settings.Log);
        Assert.Equal("fw.zip", settings.FirmwareFile);
        Assert.Equal("DeviceInfo.xml", settings.DeviceInfoXml);
    }

    [Fact]
    public void HexParameterRepeatsAndAcceptsPrefix()
    {
        // "-p" and "-pid" are aliases for one repeatable hex parameter. "245D" and "0x093B" both
        // parse and are kept in order, while -region is read as decimal.
        var settings = this.Run<UpdateSettings>("-p", "245D", "-pid", "0x093B", "-f", "fw.zip", "-region", "7");

        Assert.Equal(new[] { 0x245D, 0x093B }, settings.Ids.ProductIds);
        Assert.Equal(7, settings.Region);
    }

    [Fact]
    public void EnumParameterTakesNameIgnoringCase()
    {
        // The text "json" matches Format.Json despite its case.
        Assert.Equal(Format.Json, this.Run<ListSettings>("-list", "-format", "json").Format);
    }

    [Fact]
    public void GroupIsCreatedAndUnsetArraysAreEmpty()
    {
        // Ids is created even though only -esn fills it, and the array parameters nobody gave come
        // out empty, not null.
        var settings = this.Run<UpdateSettings>("-f", "fw.zip", "-esn", "123");

        Assert.Equal("123", settings.Ids.SerialNumber);
        Assert.Empty(settings.Ids.ProductIds);
        Assert.Empty(settings.Ids.DfuProductIds);
    }

    [Fact]
    public void RequiredSwitchChoosesItsCommandOtherwiseTheDefaultRunsAndFactoryCleansUp()
    {
        var commandLine = this.CreateCommandLine();

        // "-LIST" satisfies ListSettings' required switch, so ListCommand runs and returns 2.
        // Without it the default UpdateCommand runs and returns 1. Each creation registered one
        // disposable, and Disposed is 2 afterwards.
        Assert.Equal(2, commandLine.Invoke(new[] { "-LIST" }));
        Assert.Equal(1, commandLine.Invoke(new[] { "-f", "fw.zip", "-esn", "1" }));
        Assert.Equal(new[] { typeof(ListCommand), typeof(UpdateCommand) }, this.factory.Created);
        Assert.Equal(2, this.factory.Disposed);
    }

    [Fact]
    public void MissingRequiredOptionAndSetAreNamed()
    {
        // "-l" alone lacks the required -f and every member of the Device Identifier set, and the
        // message names both. The set list includes -dfupid even though it is hidden from help.
        // Parsing fails before any command is created.
        var ex = Assert.Throws<MissingParameterException>(() => this.CreateCommandLine().Invoke(new[] { "-l" }));

        Assert.Contains("-f", ex.Message);
        Assert.Contains("one of -instanceid, -p, -dfupid, -esn", ex.Message);
        Assert.Empty(this.factory.Created);
    }

    [Fact]
    public void ValueThatDoesNotConvertIsInvalid()
    {
        // UsedSwitch holds the name without its dash, and ArgumentValue holds the raw text that
        // failed hex parsing.
        var ex = Assert.Throws<InvalidArgumentException>(() => this.CreateCommandLine().Invoke(new[] { "-f", "fw.zip", "-p", "zz" }));

        Assert.Equal("p", ex.UsedSwitch);
        Assert.Equal("zz", ex.ArgumentValue);
    }

    [Fact]
    public void LeftoverArgumentsAreUnknown()
    {
        // The unknown switch and the value after it are both reported, in their order.
        var ex = Assert.Throws<UnknownArgumentException>(() => this.CreateCommandLine().Invoke(new[] { "-f", "fw.zip", "-bogus", "stray" }));

        Assert.Equal(new[] { "-bogus", "stray" }, ex.UnknownArguments);
    }

    [Fact]
    public void HelpShowsCommandsGroupsAndExamplesButNotHiddenOptions()
    {
        // Help writes to Console.Out, so output is caught by swapping the writer, and finally
        // restores the old one even if Invoke throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            this.CreateCommandLine().Invoke(new[] { "-h" });
        }
        finally
        {
            Console.SetOut(console);
        }

        var help = output.ToString();
        // The example "-list" is shown prefixed with the tool name, and the group description is
        // followed by a colon.
        Assert.StartsWith("Tool", help);
        Assert.Contains("Firmware Update", help);
        Assert.Contains("Device Identification:", help);
        Assert.Contains("-esn <value>", help);
        Assert.Contains("Tool -list", help);
        Assert.DoesNotContain("-dfupid", help);
        Assert.Empty(this.factory.Created);
    }

    private CommandLine<int> CreateCommandLine()
    {
        var info = new HelpInfo("Tool") { Examples = { new Example("-list", "lists") } };
        return new CommandLine<int>(this.factory)
            .AddDefaultCommand<UpdateCommand>()
            .AddCommand<ListCommand>()
            .AddVersionCommand()
            .AddHelpCommand(info);
    }

    private TSettings Run<TSettings>(params string[] args)
    {
        this.CreateCommandLine().Invoke(args);
        // Parameters holds the settings of the last command created, so this cast fails if a
        // command with another settings type ran.
        return (TSettings)this.factory.Parameters;
    }

    public enum Format
    {
        Tabular,
        Json
    }

    public class IdSettings
    {
        /// <summary>
        /// All four members belong to the Device Identifier set, and the error test shows that at
        /// least one of them is required.
        /// </summary>
        [Parameter("instanceid")]
        [RequireSet("Device Identifier")]
        public string DeviceInstanceId { get; set; }

        [Parameter(new[] { "p", "pid" })]
        [NumberStyle(NumberStyles.HexNumber)]
        [RequireSet("Device Identifier")]
        public int[] ProductIds { get; set; }

        [Parameter("dfupid")]
        [NumberStyle(NumberStyles.HexNumber)]
        [RequireSet("Device Identifier")]
        [Hidden]
        public int[] DfuProductIds { get; set; }

        [Parameter("esn")]
        [RequireSet("Device Identifier")]
        public string SerialNumber { get; set; }
    }

    public class UpdateSettings
    {
        [Parameter("f", "firmware", Description = "Firmware filename")]
        [Required]
        public string FirmwareFile { get; set; }

        [Switch("l")]
        public bool Log { get; set; }

        [Parameter("region")]
        public int Region { get; set; }

        [Parameter("x")]
        public string DeviceInfoXml { get; set; } = "DeviceInfo.xml";

        [ParameterGroup(Description = "Device Identification")]
        public IdSettings Ids { get; set; }
    }

    public class ListSettings
    {
        [Switch("list")]
        [Required]
        public bool List { get; set; }

        [Parameter("format")]
        public Format Format { get; set; }
    }

    [CommandInfo("Firmware Update", Description = "Updates one device")]
    public class UpdateCommand : Command<int, UpdateSettings>
    {
        public override int Invoke(UpdateSettings settings) => 1;
    }

    [CommandInfo("List")]
    public class ListCommand : Command<int, ListSettings>
    {
        public override int Invoke(ListSettings settings, string[] args) => 2;
    }

    private class Factory : CommandFactory<int>
    {
        public List<Type> Created { get; } = new();

        public object Parameters { get; private set; }

        public int Disposed { get; private set; }

        /// <summary>
        /// Records the type and settings, registers a disposable that increments Disposed, then
        /// builds the command through its parameterless constructor.
        /// </summary>
        public override Command<int> Create(Type commandType, object parameters)
        {
            this.Created.Add(commandType);
            this.Parameters = parameters;
            this.RegisterDisposable(new Disposable(() => this.Disposed++));
            return (Command<int>)Activator.CreateInstance(commandType);
        }

        private class Disposable(Action dispose) : IDisposable
        {
            public void Dispose() => dispose();
        }
    }
}
