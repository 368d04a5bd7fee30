/*
 * One page orientation choice, pairing a System.Printing PageOrientation with a display name and a
 * Portrait or Landscape Orientation value. The description and icon are derived from the
 * Orientation value, and equality and hashing use the name and Orientation only.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintOrientation : IEquatable<PrintOrientation>
    {
        public PrintOrientation(PageOrientation pageOrientation, string name, Orientation orientation)
        {
            PageOrientation = pageOrientation;
            Name = name;
            Orientation = orientation;

            // Only Portrait and Landscape get text, so any other Orientation value leaves
            // Description null.
            switch (orientation)
            {
                case Orientation.Portrait:
                    Description = "Portrait orientation";
                    break;

                case Orientation.Landscape:
                    Description = "Landscape orientation";
                    break;
            }
            
            // The icon file is named after the Orientation value: Landscape loads
            // PrintOrientation_Landscape.png from this assembly's resources.
            Image = new BitmapImage(new Uri(string.Format("/{0};component/resources/images/PrintOrientation_{1}.png", typeof(PrintOrientation).Assembly.GetName().Name, orientation), UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public PageOrientation PageOrientation { get; private set; }

        public ImageSource Image { get; set; }

        public Orientation Orientation { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintOrientation);
        }

        public bool Equals(PrintOrientation other)
        {
            // PageOrientation is not compared, so two instances with the same name and Orientation
            // are equal even if they carry different PageOrientation values.
            return other != null && Name == other.Name && Orientation == other.Orientation;
        }

        /// <summary>
        /// Combines Name and Orientation to match Equals, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -445430857;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + Orientation.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return Name ?? "";
        }

        /// <summary>
        /// Null-aware through EqualityComparer: null equals null, and null never equals an
        /// instance.
        /// </summary>
        public static bool operator ==(PrintOrientation left, PrintOrientation right)
        {
            return EqualityComparer<PrintOrientation>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintOrientation left, PrintOrientation right)
        {
            return !(left == right);
        }
    }
}
