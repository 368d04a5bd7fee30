/*
 * One named set of page margins, stored per side together with a text description and a shared
 * icon. Width and Height give the total horizontal and vertical margin, and equality covers the
 * name and all four sides.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Media.Imaging;
using Catel.Data;

namespace Brireren.Printing
{
    public class PrintMargin : IEquatable<PrintMargin>
    {
        public PrintMargin(string name, double left, double top, double right, double bottom)
        {
            Name = name;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            // Rounds each side to two decimals for display only; the stored values keep full
            // precision. The text lists top, bottom, left and right in that order, so a top of
            // 1.234 shows as "Top: 1.23cm".
            Description = string.Format("Top: {0}cm | Bottom: {1}cm | Left: {2}cm | Right: {3}cm", Math.Round(top, 2), Math.Round(bottom, 2), Math.Round(left, 2), Math.Round(right, 2));
            Image = new BitmapImage(new Uri("/Brireren.Printing;component/resources/images/PrintMargin.png", UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public double Left { get; private set; }

        public double Top { get; private set; }

        public double Right { get; private set; }

        public double Bottom { get; private set; }

        public System.Windows.Media.ImageSource Image { get; set; }

        /// <summary>
        /// Sum of the left and right sides, so left 2 and right 1.5 give 3.5.
        /// </summary>
        public double Width
        {
            get { return Left + Right; }
        }

        public double Height
        {
            get { return Top + Bottom; }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintMargin);
        }

        public bool Equals(PrintMargin other)
        {
            // Compares the doubles exactly, so two margins whose values differ only by a rounding
            // error are not equal, even when their Descriptions read the same.
            return other != null && Name == other.Name && Left == other.Left && Top == other.Top &&
                   Right == other.Right && Bottom == other.Bottom;
        }

        /// <summary>
        /// Uses the same five fields as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1957453833;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + Left.GetHashCode();
            hashCode = hashCode * -1521134295 + Top.GetHashCode();
            hashCode = hashCode * -1521134295 + Right.GetHashCode();
            hashCode = hashCode * -1521134295 + Bottom.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            // Produces "Name | Description", such as "Normal | Top: 2cm | Bottom: 2cm | Left: 2cm
            // | Right: 2cm".
            return Name + string.Format(" | ") + Description;
        }

        public static bool operator ==(PrintMargin left, PrintMargin right)
        {
            return EqualityComparer<PrintMargin>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintMargin left, PrintMargin right)
        {
            return !(left == right);
        }
    }
}
