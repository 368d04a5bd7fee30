// Stand-in for Catel's DataWindowButton (Catel.Windows), written for this project; holds only the members the project calls.
// A button of a DataWindow's button row: either bound to the view model command with the given property name, or
// running the given actions.
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel.MVVM;

namespace Catel.Windows
{
    public class DataWindowButton
    {
        public DataWindowButton(string text, string commandName)
        {
            Text = text;
            CommandName = commandName;
        }

        public DataWindowButton(string text, ICommand command)
        {
            Text = text;
            Command = command;
        }

        public string Text { get; }

        public string CommandName { get; }

        public ICommand Command { get; }

        public static DataWindowButton FromAsync(string text, Func<Task> executeAsync, Func<bool> canExecute = null)
            => new DataWindowButton(text, new TaskCommand(executeAsync, canExecute));

        public static DataWindowButton FromSync(string text, Action execute, Func<bool> canExecute = null)
            => new DataWindowButton(text, new Command(execute, canExecute));
    }
}
