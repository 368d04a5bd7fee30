/*
 * Names one group of releases and collects its ReleaseInfo entries in a list that is created empty
 * and is never replaced, only filled in place.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;

    public class ReleaseGroup
    {
        #region Constructors
        public ReleaseGroup()
        {
            Releases = new List<ReleaseInfo>();
        }
        #endregion

        #region Properties
        public string Name { get; set; }

        /// <summary>
        /// Gets the releases. The releases will be in the order from newest to oldest.
        /// </summary>
        /// <value>The releases.</value>
        public List<ReleaseInfo> Releases { get; private set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            // Shows the count even while Name is unset, for example ' (0 release(s))'.
            return $"{Name} ({Releases.Count} release(s))";
        }
        #endregion
    }
}
