// Stand-in for Catel's command manager extensions (Catel.MVVM), written for this project; holds only the members the project calls.
// CreateCommandWithGesture reads the command name from the constant field of the container type and the gesture from
// the static field of the same name plus "InputGesture".
using System;
using System.Reflection;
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

            var commandName = (string)commandNameField.GetValue(null);
            var inputGesture = containerType.GetField($"{commandNameFieldName}InputGesture", flags)?.GetValue(null) as InputGesture;

            commandManager.CreateCommand(commandName, inputGesture);
        }
    }
}
