/*
 * Holds one attributed settings property and writes parsed arguments into it by reflection.
 * Switches become true, strings and enums are stored, and ints are parsed with an optional
 * NumberStyle. Array properties collect repeated values. IsGiven records that the option was
 * assigned at least once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GNAudio.CommandLineParser.ParameterAttributes;

namespace GNAudio.CommandLineParser
{
    /// <summary>
    /// One [Switch] or [Parameter] property of a settings object or of one of its parameter groups.
    /// </summary>
    internal class Option
    {
        private readonly object owner;
        private readonly PropertyInfo property;
        /// <summary>
        /// Values collected across repeated uses of an array option, in argument order.
        /// </summary>
        private readonly List<object> values = new List<object>();

        public Option(object owner, PropertyInfo property, string[] names, string description, string group, bool takesValue)
        {
            this.owner = owner;
            this.property = property;
            this.Names = names;
            this.Description = description;
            this.Group = group;
            this.TakesValue = takesValue;
        }

        public string[] Names { get; }

        public string Description { get; }

        public string Group { get; }

        public bool TakesValue { get; }

        public bool IsGiven { get; private set; }

        public bool IsRequired => this.property.IsDefined(typeof(RequiredAttribute));

        public bool IsHidden => this.property.IsDefined(typeof(HiddenAttribute));

        public string RequiredSet => this.property.GetCustomAttribute<RequireSetAttribute>()?.SetName;

        public bool Matches(string argument)
        {
            // Exactly one leading dash is stripped before a case-insensitive name match, so
            // "-Port" matches "port" but "--port" does not.
            return argument.StartsWith("-")
                && this.Names.Any(n => string.Equals(n, argument.Substring(1), StringComparison.OrdinalIgnoreCase));
        }

        public void Assign(string usedSwitch, string value)
        {
            this.IsGiven = true;
            var type = this.property.PropertyType;
            if (!this.TakesValue)
            {
                // A switch becomes true and its value argument is ignored.
                this.property.SetValue(this.owner, true);
            }
            else if (!type.IsArray)
            {
                this.property.SetValue(this.owner, this.Convert(type, usedSwitch, value));
            }
            else
            {
                // The whole array is rebuilt on each use, so "-id 1 -id 2" first sets [1] and then
                // [1, 2].
                this.values.Add(this.Convert(type.GetElementType(), usedSwitch, value));
                var array = Array.CreateInstance(type.GetElementType(), this.values.Count);
                for (var i = 0; i < this.values.Count; i++)
                {
                    array.SetValue(this.values[i], i);
                }

                this.property.SetValue(this.owner, array);
            }
        }

        private object Convert(Type type, string usedSwitch, string value)
        {
            if (type == typeof(string))
            {
                return value;
            }

            if (type.IsEnum)
            {
                // TryParse also accepts numeric text. IsDefined then rejects numbers that are not
                // members, such as "7" for an enum with three members.
                if (Enum.TryParse(type, value, true, out var member) && Enum.IsDefined(type, member))
                {
                    return member;
                }

                throw new InvalidArgumentException(usedSwitch, value, "Expected one of " + string.Join(", ", Enum.GetNames(type)));
            }

            // String, enum and int are the only convertible types. Any other type is a declaration
            // error, not bad input.
            if (type != typeof(int))
            {
                throw new NotSupportedException($"Parameter -{usedSwitch} has the unsupported type {type.Name}");
            }

            var style = this.property.GetCustomAttribute<NumberStyleAttribute>()?.Style ?? NumberStyles.Integer;
            var isHex = style.HasFlag(NumberStyles.AllowHexSpecifier);
            // The "0x" prefix is removed only for hex styles. "0x1F" then parses as 31, while
            // without a hex style it is rejected.
            var digits = isHex && value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? value.Substring(2) : value;
            if (int.TryParse(digits, style, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }

            throw new InvalidArgumentException(usedSwitch, value, isHex ? "Expected a hexadecimal number" : "Expected a whole number");
        }
    }
}
