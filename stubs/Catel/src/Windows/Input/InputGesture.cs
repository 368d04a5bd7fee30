// Stand-in for Catel's InputGesture (Catel.Windows.Input), written for this project; holds only the members the project calls.
// A key with optional modifiers; ToString gives the text shown to users, e.g. "Ctrl+L". The key and modifiers are kept as
// numbers, so that the type loads where WPF, which defines them, cannot (the Linux test run).
using System.Collections.Generic;
using System.Windows.Input;

namespace Catel.Windows.Input
{
    public class InputGesture
    {
        public InputGesture(Key key)
            : this(key, ModifierKeys.None)
        {
        }

        public InputGesture(Key key, ModifierKeys modifiers)
        {
            _key = (int)key;
            _modifiers = (int)modifiers;
        }

        private readonly int _key;

        private readonly int _modifiers;

        public Key Key => (Key)_key;

        public ModifierKeys Modifiers => (ModifierKeys)_modifiers;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Modifiers.HasFlag(ModifierKeys.Control))
            {
                parts.Add("Ctrl");
            }

            if (Modifiers.HasFlag(ModifierKeys.Shift))
            {
                parts.Add("Shift");
            }

            if (Modifiers.HasFlag(ModifierKeys.Alt))
            {
                parts.Add("Alt");
            }

            if (Modifiers.HasFlag(ModifierKeys.Windows))
            {
                parts.Add("Windows");
            }

            parts.Add(Key.ToString());
            return string.Join("+", parts);
        }
    }
}
