// Stand-in for Catel's ICommandManager (Catel.MVVM), written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using InputGesture = Catel.Windows.Input.InputGesture;

namespace Catel.MVVM
{
    public interface ICommandManager
    {
        event EventHandler<CommandCreatedEventArgs> CommandCreated;

        void CreateCommand(string commandName, InputGesture inputGesture = null);

        bool IsCommandCreated(string commandName);

        IEnumerable<string> GetCommands();

        ICommand GetCommand(string commandName);

        InputGesture GetInputGesture(string commandName);

        void RegisterCommand(string commandName, ICommand command);

        void UnregisterCommand(string commandName, ICommand command);

        void ExecuteCommand(string commandName);

        void InvalidateCommands();
    }
}
