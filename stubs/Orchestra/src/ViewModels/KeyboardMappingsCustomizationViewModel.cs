// Stand-in for Orchestra's keyboard mappings view model (Orchestra.ViewModels), written for this project; holds only the members
// the project calls. Lists the commands created in the command manager, by name, with their input gestures.
using System.Collections.Generic;
using System.Linq;
using Catel;
using Catel.MVVM;
using Orchestra.Models;

namespace Orchestra.ViewModels
{
    public class KeyboardMappingsCustomizationViewModel : ViewModelBase
    {
        public KeyboardMappingsCustomizationViewModel(ICommandManager commandManager)
        {
            Argument.IsNotNull(nameof(commandManager), commandManager);

            Title = "Keyboard mappings";
            KeyboardMappings = commandManager.GetCommands()
                .OrderBy(x => x, System.StringComparer.OrdinalIgnoreCase)
                .Select(x => new KeyboardMapping(x, commandManager.GetInputGesture(x)?.ToString() ?? string.Empty))
                .ToList();
        }

        public IReadOnlyList<KeyboardMapping> KeyboardMappings { get; }
    }
}
