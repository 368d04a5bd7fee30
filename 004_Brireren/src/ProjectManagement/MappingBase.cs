/*
 * Shared from/to pair for file and directory mappings. ProjectMappings.Resolve rewrites
 * occurrences of From into To.
 */
namespace Brireren.ProjectManagement
{
    public abstract class MappingBase : IMapping
    {
        #region Constructors
        protected MappingBase()
        {
        }
        #endregion

        #region Properties
        public string From { get; set; }

        public string To { get; set; }
        #endregion
    }
}
