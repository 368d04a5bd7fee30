/*
 * Root of a parsed catalog. Its target list starts empty, so a catalog with no targets still has
 * one.
 */
using System.Collections.Generic;

namespace Brireren.Deployments
{
    public class DeploymentCatalog
    {
        #region Constructors
        public DeploymentCatalog()
        {
            Targets = new List<DeploymentTarget>();
        }
        #endregion

        #region Properties
        public List<DeploymentTarget> Targets { get; private set; }
        #endregion
    }
}
