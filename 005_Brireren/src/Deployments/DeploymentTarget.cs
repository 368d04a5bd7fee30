/*
 * One installer technology in the catalog, holding its groups by major version. Target turns the
 * stored name back into the enum.
 */
using System.Collections.Generic;

namespace Brireren.Deployments
{
    using Catel;

    public class DeploymentTarget
    {
        #region Constructors
        public DeploymentTarget()
        {
            Groups = new List<DeploymentGroup>();
        }
        #endregion

        #region Properties
        public string Name { get; set; }

        /// <summary>
        /// Compared case-insensitively against GetName, so "inno setup" and "Inno Setup" both map
        /// to InnoSetup, and blank or unknown names give null. The lookups in
        /// DeploymentCatalogExtensions compare case-sensitively instead.
        /// </summary>
        public DeploymentTargetType? Target
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                {
                    return null;
                }

                if (Name.EqualsIgnoreCase(DeploymentTargetType.InnoSetup.GetName()))
                {
                    return DeploymentTargetType.InnoSetup;
                }

                if (Name.EqualsIgnoreCase(DeploymentTargetType.Squirrel.GetName()))
                {
                    return DeploymentTargetType.Squirrel;
                }

                if (Name.EqualsIgnoreCase(DeploymentTargetType.Msix.GetName()))
                {
                    return DeploymentTargetType.Msix;
                }

                return null;
            }
        }

        public List<DeploymentGroup> Groups { get; private set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            // Returns an empty string for a missing name, so the text shown is never null.
            return Name ?? "";
        }
        #endregion
    }
}
