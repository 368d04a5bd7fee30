// Stand-in for Catel's DataWindowButton (Catel.Windows), written for this project; holds only the members the project calls.
using System.Windows.Input;

namespace Catel.Windows
{
    /// <summary>
    /// An extra button of a data window: its text and the command it runs.
    /// </summary>
    public class DataWindowButton
    {
        public DataWindowButton(string text, ICommand command)
        {
            Text = text;
            Command = command;
        }

        public string Text { get; }

        public ICommand Command { get; }
    }
}
