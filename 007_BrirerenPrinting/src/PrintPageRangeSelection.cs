/*
 * One page range mode offered by the dialog, pairing a display name with a WPF PageRangeSelection
 * value from which a description and an icon are derived. Equality and hashing use the name and
 * the mode, so a list can be searched for a matching choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public class PrintPageRangeSelection : IEquatable<PrintPageRangeSelection>
    {
        public PrintPageRangeSelection(string name, PageRangeSelection pageRangeSelection)
        {
            Name = name;
            PageRangeSelection = pageRangeSelection;

            // Covers all four values the enum defines, so Description is set for every defined
            // mode; only a value cast from an undefined number leaves it null.
            switch (pageRangeSelection)
            {
                case PageRangeSelection.AllPages:
                    Description = "Print all pages";
                    break;

                case PageRangeSelection.UserPages:
                    Description = "Print pages specified by the user";
                    break;

                case PageRangeSelection.CurrentPage:
                    Description = "Print the current page";
                    break;

                case PageRangeSelection.SelectedPages:
                    Description = "Print selected pages";
                    break;
            }
            
            // The icon name follows the enum value: CurrentPage loads
            // PrintPageRangeSelection_CurrentPage.png from the resources of this assembly, which
            // is looked up by its runtime name.
            Image = new BitmapImage(new Uri(string.Format("/{0};component/resources/images/PrintPageRangeSelection_{1}.png", typeof(PrintPageRangeSelection).Assembly.GetName().Name, pageRangeSelection), UriKind.RelativeOrAbsolute));
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public PageRangeSelection PageRangeSelection { get; private set; }

        public System.Windows.Media.ImageSource Image { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrintPageRangeSelection);
        }

        public bool Equals(PrintPageRangeSelection other)
        {
            // Two instances with the same name and mode are equal, even though each one loads its
            // own Image.
            return other != null && Name == other.Name && PageRangeSelection == other.PageRangeSelection;
        }

        /// <summary>
        /// Hashes the same two fields as Equals, so equal instances give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1262612931;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + PageRangeSelection.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(PrintPageRangeSelection left, PrintPageRangeSelection right)
        {
            return EqualityComparer<PrintPageRangeSelection>.Default.Equals(left, right);
        }

        public static bool operator !=(PrintPageRangeSelection left, PrintPageRangeSelection right)
        {
            return !(left == right);
        }
    }
}
