/*
 * Holds an ordered list of releases as a Catel-backed property; the constructor starts it empty so
 * callers can add entries without a null check.
 */
using System.Collections.Generic;
using Catel.Data;

namespace Brireren.Models
{
    public class ReleaseHistory : ModelBase
    {
        public ReleaseHistory()
        {
            Releases = new List<Release>();
        }
        public List<Release> Releases
        {
            get { return GetValue<List<Release>>(ReleasesProperty); }
            private set { SetValue(ReleasesProperty, value); }
        }

        public static readonly PropertyData ReleasesProperty = RegisterProperty("Releases", typeof(List<Release>));
    }
}
