/*
 * One output quality choice, pairing a display name with a System.Printing OutputQuality value.
 * The name gives the description, the quality value names the icon, and equality and hashing use
 * both.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintQuality : IEquatable<PrintQuality>
    {
        public PrintQuality(string name, OutputQuality outputQuality)
        {
            Name = name;
            OutputQuality = outputQuality;
            // A name of "Draft" gives "Draft quality".
            Description = name + " quality";
            // The icon file follows the enum value: OutputQuality.High loads PrintQuality_High.png
            // from this assembly's resources.
            Image = new BitmapImage(new Uri(string.Format("/{0};component/resources/images/PrintQuality_{1}.png", typeof(PrintQuality).Assembly.GetName().Name, outputQuality), UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public OutputQuality OutputQuality { get; private set; }

        public System.Windows.Media.ImageSource Image { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintQuality);
        }

        public bool Equals(PrintQuality other)
        {
            // Both fields must match, so the same OutputQuality under two names gives two distinct
            // choices.
            return other != null && Name == other.Name && OutputQuality == other.OutputQuality;
        }

        public override int GetHashCode()
        {
            int hashCode = -1281847109;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + OutputQuality.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return Name ?? "";
        }

        /// <summary>
        /// EqualityComparer makes this null-aware: two nulls are equal, and null never equals an
        /// instance.
        /// </summary>
        public static bool operator ==(PrintQuality left, PrintQuality right)
        {
            return EqualityComparer<PrintQuality>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintQuality left, PrintQuality right)
        {
            return !(left == right);
        }
    }
}
