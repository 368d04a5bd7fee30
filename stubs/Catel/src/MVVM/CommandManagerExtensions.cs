// Stand-in for Catel's command manager extensions (Catel.MVVM), written for this project; holds only the members the project calls.
// CreateCommandWithGesture reads the command name from the constant field of the container type and the gesture from
// the static field of the same name plus "InputGesture". Gestures are WPF keys: where WPF cannot load (the Linux test run)
// the command is created without its gesture.
using System;
using System.IO;
using System.Reflection;
using Catel.Logging;
using Catel.Windows.Input;

namespace Catel.MVVM
{
    public static class CommandManagerExtensions
    {
        public static void CreateCommandWithGesture(this ICommandManager commandManager, Type containerType, string commandNameFieldName)
        {
            Argument.IsNotNull(nameof(commandManager), commandManager);
            Argument.IsNotNull(nameof(containerType), containerType);
            Argument.IsNotNullOrWhitespace(nameof(commandNameFieldName), commandNameFieldName);

            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

            var commandNameField = containerType.GetField(commandNameFieldName, flags);
            if (commandNameField is null)
            {
                throw new InvalidOperationException($"Type '{containerType.FullName}' has no field '{commandNameFieldName}'");
            }

            // A constant is read without running the type's static constructor, which builds the gestures.
            var commandName = (string)(commandNameField.IsLiteral ? commandNameField.GetRawConstantValue() : commandNameField.GetValue(null));
            InputGesture inputGesture = null;
            try
            {
                inputGesture = containerType.GetField($"{commandNameFieldName}InputGesture", flags)?.GetValue(null) as InputGesture;
            }
            catch (Exception ex) when (ex.GetBaseException() is FileNotFoundException)
            {
                LogManager.GetLogger(typeof(CommandManagerExtensions)).Warning(ex, "WPF is not available, command '{0}' is created without its gesture", commandName);
            }

            commandManager.CreateCommand(commandName, inputGesture);
        }
    }
}
