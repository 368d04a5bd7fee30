// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Catel;
using Catel.Data;
using Catel.Logging;

namespace Orc.CommandLine
{
    /// <summary>
    /// Fills the [Option] properties of a context from "-short value", "--long value", "/name value"
    /// or "-name=value"; an option that accepts no value is set to true when present.
    /// </summary>
    public class CommandLineParser : ICommandLineParser
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CommandLineParser));

        private readonly ICommandLineService _commandLineService;

        public CommandLineParser(ICommandLineService commandLineService)
        {
            Argument.IsNotNull(nameof(commandLineService), commandLineService);

            _commandLineService = commandLineService;
        }

        public IValidationContext Parse(IContext targetContext) => Parse(_commandLineService.GetCommandLine(), targetContext);

        public IValidationContext Parse(string commandLine, IContext targetContext)
        {
            Argument.IsNotNull(nameof(targetContext), targetContext);

            targetContext.OriginalCommandLine = commandLine;
            return Parse(Split(commandLine ?? string.Empty), targetContext, false);
        }

        public IValidationContext Parse(string[] commandLineArguments, IContext targetContext)
        {
            Argument.IsNotNull(nameof(targetContext), targetContext);

            commandLineArguments ??= Array.Empty<string>();
            targetContext.OriginalCommandLine = string.Join(" ", commandLineArguments.Select(x => x.Contains(' ') ? $"\"{x}\"" : x));
            return Parse(commandLineArguments, targetContext, true);
        }

        private static IValidationContext Parse(IReadOnlyList<string> arguments, IContext targetContext, bool valuesAreUnquoted)
        {
            var validationContext = new ValidationContext();
            var options = targetContext.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(x => (Property: x, Option: x.GetCustomAttribute<OptionAttribute>()))
                .Where(x => x.Option is not null && x.Property.CanWrite)
                .ToList();

            for (var i = 0; i < arguments.Count; i++)
            {
                var argument = arguments[i];
                if (!IsSwitch(argument))
                {
                    continue;
                }

                var name = argument.TrimStart('-', '/');
                string inlineValue = null;
                var separatorIndex = name.IndexOfAny(new[] { '=', ':' });
                if (separatorIndex > 0)
                {
                    inlineValue = name.Substring(separatorIndex + 1);
                    name = name.Substring(0, separatorIndex);
                }

                var match = options.FirstOrDefault(x => (!string.IsNullOrEmpty(x.Option.ShortName) && string.Equals(x.Option.ShortName, name, StringComparison.OrdinalIgnoreCase))
                                                        || (!string.IsNullOrEmpty(x.Option.LongName) && string.Equals(x.Option.LongName, name, StringComparison.OrdinalIgnoreCase)));
                if (match.Option is null)
                {
                    Log.Debug("Unknown command line option '{0}'", argument);
                    continue;
                }

                string value;
                if (!match.Option.AcceptsValue)
                {
                    value = inlineValue ?? bool.TrueString;
                }
                else if (inlineValue is not null)
                {
                    value = inlineValue;
                }
                else if (i + 1 < arguments.Count && !IsSwitch(arguments[i + 1]))
                {
                    value = arguments[++i];
                }
                else
                {
                    validationContext.Add(FieldValidationResult.CreateError(match.Property.Name, $"Option '{argument}' requires a value"));
                    continue;
                }

                if (match.Option.TrimWhiteSpace)
                {
                    value = value.Trim();
                }

                if (match.Option.TrimQuotes)
                {
                    value = value.Trim('"', '\'');
                }

                if (match.Option.TrimWhiteSpace)
                {
                    value = value.Trim();
                }

                try
                {
                    match.Property.SetValue(targetContext, Convert(value, match.Property.PropertyType));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is NotSupportedException)
                {
                    validationContext.Add(FieldValidationResult.CreateError(match.Property.Name, $"Value '{value}' of option '{argument}' is invalid: {ex.Message}"));
                }
            }

            return validationContext;
        }

        private static bool IsSwitch(string argument)
            => argument.Length > 1 && (argument[0] == '-' || argument[0] == '/') && !char.IsDigit(argument[1]) && !argument.StartsWith("//");

        private static object Convert(string value, Type type)
        {
            var targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (targetType == typeof(string))
            {
                return value;
            }

            if (targetType.IsEnum)
            {
                return Enum.Parse(targetType, value, true);
            }

            var converter = TypeDescriptor.GetConverter(targetType);
            return converter.ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }

        private static List<string> Split(string commandLine)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            var inQuotes = false;
            var hasToken = false;
            foreach (var c in commandLine)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    current.Append(c);
                    hasToken = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (hasToken)
                    {
                        result.Add(current.ToString());
                        current.Clear();
                        hasToken = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasToken = true;
                }
            }

            if (hasToken)
            {
                result.Add(current.ToString());
            }

            // Quotes group words and stay in the value; an option with TrimQuotes removes them.
            return result;
        }
    }
}
