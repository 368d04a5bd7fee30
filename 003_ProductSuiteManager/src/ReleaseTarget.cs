/*
 * Represents one deployment target type, with its display name and the release groups published
 * for it.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using Brireren.Deployments;

    public class ReleaseTarget
    {
        #region Constructors
        public ReleaseTarget(DeploymentTargetType deploymentTargetType)
        {
            // Name starts as the target type's GetName result, but both are settable later, so
            // they may differ afterwards.
            Name = deploymentTargetType.GetName();
            DeploymentTargetType = deploymentTargetType;
            ReleaseGroups = new List<ReleaseGroup>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the deployment target type.
        /// </summary>
        public DeploymentTargetType DeploymentTargetType { get; set; }

        /// <summary>
        /// Gets the release groups.
        /// </summary>
        /// <value>The release groups.</value>
        public List<ReleaseGroup> ReleaseGroups { get; private set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            // Returns an empty string rather than null when Name is unset.
            return Name ?? "";
        }
        #endregion
    }
}
