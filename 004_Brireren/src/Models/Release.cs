/*
 * Holds the data of one release: an identifier, a version string, optional first-use and release
 * dates, and a list of release notes. Every value is a registered Catel property, so assigning it
 * raises a change notification.
 */
namespace Brireren.Models
{
    using System;
    using System.Collections.Generic;
    using Catel.Data;

    public class Release : ModelBase
    {
        #region Fields
        public static readonly PropertyData IdProperty = RegisterProperty(nameof(Id), typeof(string));

        /// <summary>
        /// The version is kept as text and is neither parsed nor compared here.
        /// </summary>
        public static readonly PropertyData VersionProperty = RegisterProperty(nameof(Version), typeof(string));

        public static readonly PropertyData FirstUsedOnProperty = RegisterProperty(nameof(FirstUsedOn), typeof(DateTimeOffset?));

        public static readonly PropertyData ReleaseDateProperty = RegisterProperty(nameof(ReleaseDate), typeof(DateTimeOffset?));

        public static readonly PropertyData ReleaseNotesProperty = RegisterProperty(nameof(ReleaseNotes), typeof(List<ReleaseNote>));
        #endregion

        #region Constructors
        public Release()
        {
            // Starting with an empty list lets callers add notes without checking for null.
            ReleaseNotes = new List<ReleaseNote>();
        }
        #endregion

        #region Properties
        public string Id
        {
            get { return GetValue<string>(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public string Version
        {
            get { return GetValue<string>(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        /// <summary>
        /// Null means no date has been set.
        /// </summary>
        public DateTimeOffset? FirstUsedOn
        {
            get { return GetValue<DateTimeOffset?>(FirstUsedOnProperty); }
            set { SetValue(FirstUsedOnProperty, value); }
        }

        public DateTimeOffset? ReleaseDate
        {
            get { return GetValue<DateTimeOffset?>(ReleaseDateProperty); }
            set { SetValue(ReleaseDateProperty, value); }
        }

        public List<ReleaseNote> ReleaseNotes
        {
            get { return GetValue<List<ReleaseNote>>(ReleaseNotesProperty); }
            // The setter is private, so outside code changes the notes by editing the list itself.
            // Adding or removing items raises no change notification for ReleaseNotes.
            private set { SetValue(ReleaseNotesProperty, value); }
        }
        #endregion
    }
}
