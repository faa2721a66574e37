/*
 * Creates the settings object of a command type and builds an Option for each attributed property,
 * so the command line can be parsed into that object. The settings type is the second generic
 * argument of the command's Command<,> base and is made with its parameterless constructor.
 * AddOptions walks public properties by reflection and descends into parameter groups, so their
 * options sit in the same flat list. Parse then matches arguments to those options, assigns values
 * and throws on unknown arguments, missing values, missing required options or required sets left
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GNAudio.CommandLineParser.ParameterAttributes;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// A new settings object of a command, with its parameter groups created, and its options.
    /// </summary>
    internal class CommandSettings
    {
        public CommandSettings(Type commandType)
        {
            this.Value = Activator.CreateInstance(GetSettingsType(commandType));
            this.AddOptions(this.Value, null);
        }

        public object Value { get; }

        public List<Option> Options { get; } = new List<Option>();

        /// <summary>
        /// True only if at least one option is required and each required one matches some
        /// argument, so a command without required options gives false; e.g. required -a and -b
        /// with args "-a x -b" gives true.
        /// </summary>
        public bool RequiredOptionsAreIn(string[] args)
        {
            var required = this.Options.Where(o => o.IsRequired).ToList();
            return required.Count > 0 && required.All(o => args.Any(o.Matches));
        }

        public void Parse(string[] args)
        {
            var unknown = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                // The first matching option wins; the list follows property order, with group
                // members inserted where the group property stands.
                var option = this.Options.FirstOrDefault(o => o.Matches(args[i]));
                if (option == null)
                {
                    // Unknown arguments are gathered instead of thrown at once, so one exception
                    // lists all of them.
                    unknown.Add(args[i]);
                    continue;
                }

                // Drops the first character, e.g. "-out" gives "out", so Assign and error messages
                // see the name as typed.
                var usedSwitch = args[i].Substring(1);
                string value = null;
                if (option.TakesValue)
                {
                    // The increment both consumes the value and detects its absence: args "-out"
                    // alone makes i equal Length and throws. The next argument is taken as the
                    // value even if it looks like an option.
                    if (++i == args.Length)
                    {
                        throw new MissingParameterException("a value for -" + usedSwitch);
                    }

                    value = args[i];
                }

                option.Assign(usedSwitch, value);
            }

            // Unknown arguments are reported before any missing ones, so required checks run only
            // on a fully recognised line.
            if (unknown.Count > 0)
            {
                throw new UnknownArgumentException(unknown);
            }

            // Lists each required option not given by its first name, then one entry per
            // RequireSet name whose members are all absent, e.g. "one of -file, -url (input)".
            var missing = this.Options
                .Where(o => o.IsRequired && !o.IsGiven)
                .Select(o => "-" + o.Names[0])
                .Concat(this.Options
                    .Where(o => o.RequiredSet != null)
                    .GroupBy(o => o.RequiredSet)
                    .Where(set => !set.Any(o => o.IsGiven))
                    .Select(set => $"one of {string.Join(", ", set.Select(o => "-" + o.Names[0]))} ({set.Key})"))
                .ToList();
            if (missing.Count > 0)
            {
                throw new MissingParameterException(string.Join("; ", missing));
            }
        }

        private void AddOptions(object owner, string group)
        {
            foreach (var property in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var parameterGroup = property.GetCustomAttribute<ParameterGroupAttribute>();
                var parameter = property.GetCustomAttribute<ParameterAttribute>();
                var @switch = property.GetCustomAttribute<SwitchAttribute>();
                // When a property carries several attributes, a group wins over a parameter and a
                // parameter over a switch.
                if (parameterGroup != null)
                {
                    // An existing group instance is kept, otherwise one is created and stored, so
                    // options write into the object the command later reads.
                    var members = property.GetValue(owner) ?? Activator.CreateInstance(property.PropertyType);
                    property.SetValue(owner, members);
                    this.AddOptions(members, parameterGroup.Description);
                }
                else if (parameter != null)
                {
                    // Array parameters start empty, so a parameter never given reads as a
                    // zero-length array rather than null.
                    if (property.PropertyType.IsArray && property.GetValue(owner) == null)
                    {
                        property.SetValue(owner, Array.CreateInstance(property.PropertyType.GetElementType(), 0));
                    }

                    // The last argument marks parameters as taking a value; switches get false.
                    this.Options.Add(new Option(owner, property, parameter.Names, parameter.Description, group, true));
                }
                else if (@switch != null)
                {
                    this.Options.Add(new Option(owner, property, @switch.Names, @switch.Description, group, false));
                }
            }
        }

        private static Type GetSettingsType(Type commandType)
        {
            var type = commandType;
            // commandType must derive from Command<TExit,TSettings>; the loop climbs base types
            // until it reaches that closed generic type.
            while (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(Command<,>))
            {
                type = type.BaseType;
            }

            return type.GetGenericArguments()[1];
        }
    }
}
