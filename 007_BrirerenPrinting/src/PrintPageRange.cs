/*
 * A page range from PageFrom to PageTo that raises a change notification on each assignment. The
 * parameterless constructor gives the range 1 to 1.
 */
using Catel.Data;

namespace Brireren.Printing
{
    public class PrintPageRange : ObservableObject
    {
        private int _pageFrom;
        private int _pageTo;

        public PrintPageRange()
        {
            PageFrom = 1;
            PageTo = 1;
        }

        public PrintPageRange(int pageFrom, int pageTo)
        {
            PageFrom = pageFrom;
            PageTo = pageTo;
        }

        public int PageFrom
        {
            get { return _pageFrom; }
            // Stores any value as given and raises the notification even when the value is
            // unchanged.
            set
            {
                _pageFrom = value;
                RaisePropertyChanged("PageFrom");
            }
        }

        public int PageTo
        {
            get { return _pageTo; }
            set
            {
                _pageTo = value;
                RaisePropertyChanged("PageTo");
            }
        }
    }
}
