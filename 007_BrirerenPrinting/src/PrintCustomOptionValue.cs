/*
 * One selectable value of a custom option, pairing a display name with an arbitrary payload.
 * Description and Image are optional and are set after construction.
 */
using System.Windows.Media;

namespace Brireren.Printing
{
    public class PrintCustomOptionValue
    {
        public PrintCustomOptionValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public ImageSource Image { get; set; }

        public object Value { get; private set; }
    }
}
