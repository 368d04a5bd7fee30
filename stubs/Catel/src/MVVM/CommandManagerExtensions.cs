// Stand-in for Catel's command manager extensions (Catel.MVVM), written for this project; holds only the members the project calls.
// CreateCommandWithGesture reads the command name from the constant field of the container type and the gesture from
// the static field of the same name plus "InputGesture". A newly created command gets its container by name: "Actions.Add"
// is handled by a type named ActionsAddCommandContainer, built through the type factory with this command manager.
using System;
using System.Linq;
using System.Reflection;
using Catel.IoC;
using Catel.Reflection;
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

            var isNewCommand = !commandManager.IsCommandCreated(commandName);
            commandManager.CreateCommand(commandName, inputGesture);

            var containerName = commandName.Replace(".", string.Empty) + "CommandContainer";
            var commandContainerType = isNewCommand ? TypeCache.GetTypes(x => x.Name == containerName && !x.IsAbstract).FirstOrDefault() : null;
            if (commandContainerType is not null)
            {
                TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(commandContainerType, commandManager);
            }
        }
    }
}
