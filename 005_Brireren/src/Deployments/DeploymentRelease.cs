/*
 * One published release, which may offer a full package, a delta package or both. HasFull and
 * HasDelta are true when the matching part is present.
 */
using System;

namespace Brireren.Deployments
{
    public class DeploymentRelease
    {
        #region Properties
        public string Name { get; set; }

        public DateTime? Timestamp { get; set; }

        public bool HasFull => Full is not null;

        public DeploymentReleasePart Full { get; set; }

        public bool HasDelta => Delta is not null;

        public DeploymentReleasePart Delta { get; set; }
        #endregion


        #region Methods
        public override string ToString()
        {
            return $"{Name} | Full: {Full} | Delta: {Delta}";
        }
        #endregion
    }
}
