/*
 * Provides an overridable Run entry point whose base implementation does nothing, so any behaviour
 * must come from a derived class.
 */
namespace Brireren.Services
{
    using Catel.Configuration;
    using Catel.Logging;
    using Catel.Reflection;
    using Catel.Runtime.Serialization;
    using Catel.Runtime.Serialization.Xml;
    using Catel.Services;
    using Catel.Threading;
    using Models;
    using Orc.FileSystem;

    public class RunFindReplaceToolService : IRunFindReplaceToolService
    {
        #region Methods
        public virtual void Run()
        {
        }
        #endregion
    }
}
