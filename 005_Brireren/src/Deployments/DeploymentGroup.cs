/*
 * A set of channels within a deployment target, named either after a major version or "all", the
 * group used when no version-specific group exists.
 */
using System.Collections.Generic;

namespace Brireren.Deployments
{
    public class DeploymentGroup
    {
        #region Constructors
        public DeploymentGroup()
        {
            Channels = new List<DeploymentChannel>();
        }
        #endregion

        #region Properties
        public string Name { get; set; }

        public List<DeploymentChannel> Channels { get; private set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return $"{Name} | {Channels.Count} channel(s)";
        }
        #endregion
    }
}
