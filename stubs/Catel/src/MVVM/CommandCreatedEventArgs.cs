// Stand-in for Catel's CommandCreatedEventArgs (Catel.MVVM), written for this project; holds only the members the project calls.
// Tells which named command the command manager has just created.
using System;
using System.Windows.Input;

namespace Catel.MVVM
{
    public class CommandCreatedEventArgs : EventArgs
    {
        public CommandCreatedEventArgs(ICommand command, string name)
        {
            Command = command;
            Name = name;
        }

        public ICommand Command { get; }

        public string Name { get; }
    }
}
