/*
 * One paper size choice: the System.Printing media size it stands for, a display name and its
 * width and height in centimetres.
 */
using System.Printing;

namespace Brireren.Printing
{
    public class PageSize
    {
        public PageSize(PageMediaSize mediaSize, string name, double width, double height)
        {
            MediaSize = mediaSize;
            Name = name;
            Width = width;
            Height = height;
        }

        public PageMediaSize MediaSize { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Width in centimetres, portrait.
        /// </summary>
        public double Width { get; private set; }

        /// <summary>
        /// Height in centimetres, portrait.
        /// </summary>
        public double Height { get; private set; }

        public override string ToString()
        {
            return Name ?? "";
        }
    }
}
