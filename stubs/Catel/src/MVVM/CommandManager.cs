// Stand-in for Catel's CommandManager (Catel.MVVM), written for this project; holds only the members the project calls.
// Named commands: each name gets one CompositeCommand and an optional gesture; command containers register their
// commands under the name. Creating a name that already exists keeps the existing command (callers create some twice).
// A new command gets its command container, found by name among the loaded types and created through the type factory:
// "Application.Exit" is bound by the class ApplicationExitCommandContainer. A key press in the shell runs the command whose
// gesture it matches, when it can execute (where WPF cannot load, the Linux test run, gestures are kept but bound to no keys).
// CommandCreated tells of a new command once its container has registered, so a view bound to it before may subscribe then.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using InputGesture = Catel.Windows.Input.InputGesture;

namespace Catel.MVVM
{
    public class CommandManager : ICommandManager
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly Dictionary<string, CompositeCommand> _commands = new Dictionary<string, CompositeCommand>();
        private readonly Dictionary<string, InputGesture> _gestures = new Dictionary<string, InputGesture>();
        private readonly object _lock = new object();

        public CommandManager()
        {
            try
            {
                SubscribeToKeyboardEvents();
            }
            catch (Exception ex) when (ex.GetBaseException() is FileNotFoundException)
            {
                Log.Debug("WPF is not available, gestures are not bound to key input");
            }
        }

        public event EventHandler<CommandCreatedEventArgs> CommandCreated;

        public void CreateCommand(string commandName, InputGesture inputGesture = null)
        {
            Argument.IsNotNullOrWhitespace(nameof(commandName), commandName);

            CompositeCommand command;
            lock (_lock)
            {
                if (_commands.ContainsKey(commandName))
                {
                    Log.Debug("Command '{0}' is already created, keeping the existing command", commandName);
                    return;
                }

                Log.Debug("Creating command '{0}' with gesture '{1}'", commandName, inputGesture?.ToString() ?? string.Empty);

                command = new CompositeCommand();
                _commands[commandName] = command;
                _gestures[commandName] = inputGesture;
            }

            CreateCommandContainer(commandName);

            CommandCreated?.Invoke(this, new CommandCreatedEventArgs(command, commandName));
        }

        public bool IsCommandCreated(string commandName)
        {
            lock (_lock)
            {
                return _commands.ContainsKey(commandName);
            }
        }

        public IEnumerable<string> GetCommands()
        {
            lock (_lock)
            {
                return _commands.Keys.ToArray();
            }
        }

        public ICommand GetCommand(string commandName)
        {
            lock (_lock)
            {
                return _commands.TryGetValue(commandName, out var command) ? command : null;
            }
        }

        public InputGesture GetInputGesture(string commandName)
        {
            lock (_lock)
            {
                return _gestures.TryGetValue(commandName, out var gesture) ? gesture : null;
            }
        }

        public void RegisterCommand(string commandName, ICommand command)
        {
            Argument.IsNotNull(nameof(command), command);

            GetCompositeCommand(commandName).RegisterCommand(command);
        }

        public void UnregisterCommand(string commandName, ICommand command)
        {
            Argument.IsNotNull(nameof(command), command);

            GetCompositeCommand(commandName).UnregisterCommand(command);
        }

        public void ExecuteCommand(string commandName)
        {
            var command = GetCompositeCommand(commandName);
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        public void InvalidateCommands()
        {
            List<CompositeCommand> commands;
            lock (_lock)
            {
                commands = new List<CompositeCommand>(_commands.Values);
            }

            foreach (var command in commands)
            {
                command.RaiseCanExecuteChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeToKeyboardEvents()
            => EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler(OnWindowKeyDown));

        /// <summary>
        /// A key press in the shell (the main window) that no control handled runs the first command whose gesture it
        /// matches and that can execute.
        /// </summary>
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || !ReferenceEquals(sender, Application.Current?.MainWindow))
            {
                return;
            }

            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            string[] commandNames;
            lock (_lock)
            {
                commandNames = _gestures.Where(x => x.Value is not null && x.Value.Key == key && x.Value.Modifiers == Keyboard.Modifiers)
                    .Select(x => x.Key).ToArray();
            }

            var command = commandNames.Select(GetCommand).FirstOrDefault(x => x.CanExecute(null));
            if (command is not null)
            {
                command.Execute(null);
                e.Handled = true;
            }
        }

        private void CreateCommandContainer(string commandName)
        {
            var containerTypeName = commandName.Replace(".", string.Empty) + "CommandContainer";
            var containerType = TypeCache.GetTypes(x => x.Name == containerTypeName && !x.IsAbstract && IsCommandContainer(x)).FirstOrDefault();
            if (containerType is null)
            {
                Log.Debug("No command container found for command '{0}'", commandName);
                return;
            }

            Log.Debug("Creating command container '{0}' for command '{1}'", containerType.FullName, commandName);
            this.GetTypeFactory().CreateInstanceWithParametersAndAutoCompletion(containerType, this);
        }

        private static bool IsCommandContainer(Type type)
        {
            for (var baseType = type.BaseType; baseType is not null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(CommandContainerBase<>))
                {
                    return true;
                }
            }

            return false;
        }

        private CompositeCommand GetCompositeCommand(string commandName)
        {
            lock (_lock)
            {
                if (!_commands.TryGetValue(commandName, out var command))
                {
                    throw Log.ErrorAndCreateException<InvalidOperationException>("Command '{0}' is not yet created", commandName);
                }

                return command;
            }
        }
    }
}
