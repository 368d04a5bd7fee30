/*
 * Lists assembly names for the API section. The list is created empty and has a private setter, so
 * callers add to it rather than replace it.
 */
using System.Collections.Generic;

namespace Brireren
{
    public class ApiInfo
    {
        #region Constructors
        public ApiInfo()
        {
            Assemblies = new List<string>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the assemblies.
        /// </summary>
        /// <value>The assemblies.</value>
        public List<string> Assemblies { get; private set; }
        #endregion
    }
}
