/*
 * One image quality level, identified by a name and an integer level. Two instances with the same
 * name and level compare equal, so a level chosen on one Printer object matches an equal one on
 * another.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintImageQuality : IEquatable<PrintImageQuality>
    {
        public PrintImageQuality(string name, int quality)
        {
            Name = name;
            Quality = quality;
            Description = name + " image quality";
            // The icon path comes straight from the name: a name such as High loads
            // PrintImageQuality_High.png from the Brireren.Printing assembly resources.
            Image = new BitmapImage(new Uri("/Brireren.Printing;component/resources/images/PrintImageQuality_" + name + ".png", UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public int Quality { get; private set; }

        public System.Windows.Media.ImageSource Image { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintImageQuality);
        }

        public bool Equals(PrintImageQuality other)
        {
            return other != null && Name == other.Name && Quality == other.Quality;
        }

        /// <summary>
        /// Hashes only Name and Quality, the same fields Equals compares, so equal objects give
        /// equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -341759812;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + Quality.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// EqualityComparer handles nulls: two null operands compare equal, and a null never equals
        /// an instance.
        /// </summary>
        public static bool operator ==(PrintImageQuality left, PrintImageQuality right)
        {
            return EqualityComparer<PrintImageQuality>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintImageQuality left, PrintImageQuality right)
        {
            return !(left == right);
        }
    }
}
