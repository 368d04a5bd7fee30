// Stand-in for Orchestra's keyboard mapping (Orchestra.Models), written for this project; holds only the members the project calls.
// A named command and the text of its input gesture (empty when it has none).
namespace Orchestra.Models
{
    public class KeyboardMapping
    {
        public KeyboardMapping(string commandName, string inputGesture)
        {
            CommandName = commandName;
            InputGesture = inputGesture;
        }

        public string CommandName { get; }

        public string InputGesture { get; }
    }
}
