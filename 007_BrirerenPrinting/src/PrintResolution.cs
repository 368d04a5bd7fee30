/*
 * One print resolution choice, holding a System.Printing PageResolution alongside a name and
 * horizontal and vertical values X and Y. The description is built from X and Y, and every
 * instance uses the same icon.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintResolution : IEquatable<PrintResolution>
    {
        public PrintResolution(PageResolution pageResolution, string name, double x, double y)
        {
            Resolution = pageResolution;
            Name = name;
            X = x;
            Y = y;
            // X of 600 and Y of 300 give "600 x 300".
            Description = string.Format("{0} x {1}", X, Y);
            Image = new BitmapImage(new Uri("/Brireren.Printing;component/resources/images/PrintResolution.png", UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public double X { get; private set; }

        public double Y { get; private set; }

        public PageResolution Resolution { get; private set; }

        public ImageSource Image { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintResolution);
        }

        public bool Equals(PrintResolution other)
        {
            // Resolution is not compared, so equality rests on the name and on X and Y only, which
            // are compared exactly as doubles.
            return other != null && Name == other.Name && X == other.X && Y == other.Y;
        }

        /// <summary>
        /// Uses the same three fields as Equals, so equal instances give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1764330041;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + X.GetHashCode();
            hashCode = hashCode * -1521134295 + Y.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Returns an empty string when Name is null.
        /// </summary>
        public override string ToString()
        {
            return Name ?? "";
        }

        public static bool operator ==(PrintResolution left, PrintResolution right)
        {
            return EqualityComparer<PrintResolution>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintResolution left, PrintResolution right)
        {
            return !(left == right);
        }
    }
}
