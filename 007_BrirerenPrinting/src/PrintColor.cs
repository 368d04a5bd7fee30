/*
 * Describes one colour mode a printer offers, pairing a display name with a System.Printing
 * OutputColor value and deriving a fixed description and an icon from that value. Name and
 * OutputColor are set once; Description and Image stay settable.
 */
using System;
using System.Printing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintColor
    {
        public PrintColor(string name, OutputColor outputColor)
        {
            Name = name;
            OutputColor = outputColor;

            // Only Color, Grayscale and Monochrome get text, so any other OutputColor value leaves
            // Description null.
            switch (outputColor)
            {
                case OutputColor.Color:
                    Description = "Full colors";
                    break;

                case OutputColor.Grayscale:
                    Description = "Grayscale";
                    break;

                case OutputColor.Monochrome:
                    Description = "Monochrome";
                    break;
            }

            Image = new BitmapImage(new Uri(string.Format("/{0};component/resources/images/PrintColor_{1}.png", typeof(PrintColor).Assembly.GetName().Name, outputColor), UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public OutputColor OutputColor { get; private set; }

        public ImageSource Image { get; set; }
    }
}
