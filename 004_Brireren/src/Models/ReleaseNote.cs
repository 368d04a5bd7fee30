/*
 * Describes one closed item by identifier, title, optional close time and the versions that carry
 * its fix, each stored through Catel's property registry so that changes raise notifications.
 */
using System;
using System.Collections.Generic;
using Catel.Data;

namespace Brireren.Models
{
    public class ReleaseNote : ModelBase
    {
        public ReleaseNote()
        {
            // Starting with an empty list means FixVersions is never null after construction; the
            // private setter stops callers from replacing the list, though they can still add or
            // remove entries.
            FixVersions = new List<ReleaseVersion>();
        }

        #region Properties
        public string Id
        {
            get { return GetValue<string>(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
        public string Title
        {
            get { return GetValue<string>(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Null when the item has no close time.
        /// </summary>
        public DateTimeOffset? ClosedDateTime
        {
            get { return GetValue<DateTimeOffset?>(ClosedDateTimeProperty); }
            set { SetValue(ClosedDateTimeProperty, value); }
        }
        public List<ReleaseVersion> FixVersions
        {
            get { return GetValue<List<ReleaseVersion>>(FixVersionsProperty); }
            private set { SetValue(FixVersionsProperty, value); }
        }
        #endregion

        #region Property register
        public static readonly PropertyData IdProperty = RegisterProperty("Id", typeof(string));
        public static readonly PropertyData TitleProperty = RegisterProperty("Title", typeof(string));
        public static readonly PropertyData ClosedDateTimeProperty = RegisterProperty("ClosedDateTime", typeof(DateTimeOffset?));
        public static readonly PropertyData FixVersionsProperty = RegisterProperty("FixVersions", typeof(List<ReleaseVersion>));
        #endregion
    }
}
