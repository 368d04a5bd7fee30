// Stand-in for Catel's KeyboardHelper (Catel.Windows.Input), written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Windows.Input;

namespace Catel.Windows.Input
{
    public static class KeyboardHelper
    {
        public static bool AreKeyboardModifiersPressed(ModifierKeys modifier) => (Keyboard.Modifiers & modifier) == modifier;

        /// <summary>
        /// The modifier keys held down now, one entry per key (Control, Shift, Alt, Windows, in that order).
        /// </summary>
        public static List<ModifierKeys> GetCurrentlyPressedModifiers()
        {
            var pressed = new List<ModifierKeys>();
            var modifiers = Keyboard.Modifiers;
            foreach (var modifier in new[] { ModifierKeys.Control, ModifierKeys.Shift, ModifierKeys.Alt, ModifierKeys.Windows })
            {
                if ((modifiers & modifier) == modifier)
                {
                    pressed.Add(modifier);
                }
            }

            return pressed;
        }
    }
}
