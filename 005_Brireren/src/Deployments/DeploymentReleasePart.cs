/*
 * One downloadable package of a release, described by its hash, relative file name and size.
 * ToString shows only the name and the size.
 */
using System;

namespace Brireren.Deployments
{
    public class DeploymentReleasePart
    {
        #region Properties
        public string Hash { get; set; }
        public string RelativeFileName { get; set; }
        public UInt64 Size { get; set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return $"{RelativeFileName} | Size: {Size}";
        }
        #endregion
    }
}
