/*
 * Holds the choices for one print job: printer, page size, margin, orientation, resolution,
 * colour, quality, image quality, page range mode, page ranges and custom options. Each property
 * raises a change notification when assigned. The constructor creates empty page ranges and custom
 * options, and every other property stays null until a caller assigns it.
 */
using System.Collections.Generic;
using Catel.Data;

namespace Brireren.Printing
{
    public class PrintSettings : ObservableObject
    {
        /// <summary>
        /// Backing fields for the properties below. They are written only through the setters,
        /// which is what raises the notifications.
        /// </summary>
        private Printer _printer;
        private List<PrintCustomOptionBase> _customOptions;
        private PageSize _pageSize;
        private PrintMargin _margin;  
        private PrintOrientation _orientation;
        private PrintResolution _resolution;
        private PrintColor _color;
        private PrintQuality _quality;
        private PrintImageQuality _imageQuality;
        private PrintPageRangeSelection _pageRangeSelection;
        private IReadOnlyList<PrintPageRange> _pageRanges;

        public PrintSettings()
        {
            PageRanges = new List<PrintPageRange>();
            CustomOptions = new List<PrintCustomOptionBase>();
        }

        public Printer Printer
        {
            get { return _printer; }
            // Assigning a new printer leaves every other choice unchanged, so values taken from
            // the previous printer's lists stay until the caller replaces them.
            set
            {
                _printer = value;
                RaisePropertyChanged("Printer");
            }
        }

        /// <summary>
        /// The list can be changed in place, but adding or removing options raises no notification;
        /// only the private setter, which the constructor uses, does.
        /// </summary>
        public List<PrintCustomOptionBase> CustomOptions
        {
            get { return _customOptions; }
            private set
            {
                _customOptions = value;
                RaisePropertyChanged("CustomOptions");
            }
        }

        public PageSize PageSize
        {
            get { return _pageSize; }
            // Like the other setters, this raises the notification on every assignment, even when
            // the same value is set again.
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        public PrintMargin Margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                RaisePropertyChanged("Margin");
            }
        }

        public PrintOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                RaisePropertyChanged("Orientation");
            }
        }

        public PrintResolution Resolution
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                RaisePropertyChanged("Resolution");
            }
        }

        public PrintColor Color
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }

        public PrintQuality Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                RaisePropertyChanged("Quality");
            }
        }

        public PrintImageQuality ImageQuality
        {
            get { return _imageQuality; }
            set
            {
                _imageQuality = value;
                RaisePropertyChanged("ImageQuality");
            }
        }

        public PrintPageRangeSelection PageRangeSelection
        {
            get { return _pageRangeSelection; }
            set
            {
                _pageRangeSelection = value;
                RaisePropertyChanged("PageRangeSelection");
            }
        }

        /// <summary>
        /// The list is read-only here, so changes are made by assigning a new list, and that
        /// assignment is what raises the notification.
        /// </summary>
        public IReadOnlyList<PrintPageRange> PageRanges
        {
            get { return _pageRanges; }
            set
            {
                _pageRanges = value;
                RaisePropertyChanged("PageRanges");
            }
        }
    }
}
