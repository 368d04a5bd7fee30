/*
 * The colour a user has given to a value; stored in the user colours file.
 */
namespace Brireren.Coloring
{
    using System.Windows.Media;

    public class UserColor
    {
        public string Value { get; set; }

        public Color Color { get; set; }
    }
}
