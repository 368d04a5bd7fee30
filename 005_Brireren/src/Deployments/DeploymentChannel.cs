/*
 * One release channel inside a deployment group, holding its name as written in the catalog and
 * the releases published on it.
 */
using System.Collections.Generic;
using Catel;

namespace Brireren.Deployments
{
    public class DeploymentChannel
    {
        #region Constructors
        public DeploymentChannel()
        {
            Releases = new List<DeploymentRelease>();
        }
        #endregion

        #region Properties
        public string Name { get; set; }

        /// <summary>
        /// Maps Name to the Brireren.DeploymentChannel enum, ignoring case. A blank or unrecognised name
        /// gives null instead of throwing. The full name is needed because this class shares the
        /// enum's simple name.
        /// </summary>
        public Brireren.DeploymentChannel? Channel
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                {
                    return null;
                }

                if (Name.EqualsIgnoreCase("alpha"))
                {
                    return Brireren.DeploymentChannel.Alpha;
                }

                if (Name.EqualsIgnoreCase("beta"))
                {
                    return Brireren.DeploymentChannel.Beta;
                }

                if (Name.EqualsIgnoreCase("stable"))
                {
                    return Brireren.DeploymentChannel.Stable;
                }

                return null;
            }
        }

        public List<DeploymentRelease> Releases { get; private set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return $"{Name} | {Releases.Count} release(s)";
        }
        #endregion
    }
}
