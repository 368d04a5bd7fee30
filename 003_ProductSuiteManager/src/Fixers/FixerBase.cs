/*
 * Abstract base for fixers. A derived class decides through CanFix whether a product applies,
 * reports problems through ValidateAsync and repairs them through FixAsync. The base fills Name
 * and Description from a FixerAttribute on the concrete type and offers a timestamped file backup
 * helper.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.Logging;
using Catel.Reflection;

namespace ProductSuiteManager.Fixers
{
    public abstract class FixerBase : IFixer
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(FixerBase));
        #endregion

        #region Constructors
        /// <summary>
        /// Name and Description stay null when the concrete type carries no FixerAttribute, and
        /// ToString then returns null too.
        /// </summary>
        protected FixerBase()
        {
            // Initialize from attribute if possible
            if (GetType().TryGetAttribute<FixerAttribute>(out var fixerAttribute))
            {
                Name = fixerAttribute.Name;
                Description = fixerAttribute.Description;
            }
        }

        public abstract bool CanFix(Product product);
        #endregion

        #region Properties
        /// <summary>
        /// Name of the fixer.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Description of the fixer.
        /// </summary>
        public string Description { get; protected set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Name;
        }

        public abstract Task<IValidationContext> ValidateAsync(Product product);
        public abstract Task<FixerResult> FixAsync(Product product);

        /// <summary>
        /// A missing file is skipped without a backup or an error.
        /// </summary>
        protected void CreateFileBackup(string fileName)
        {
            if (File.Exists(fileName))
            {
                Log.Debug($"Creating backup of file '{fileName}'");

                // The backup sits next to the original with the local time appended in
                // yyyyMMddHHmmss form. File.Copy is called without overwrite, so a second backup
                // of the same file within the same second throws.
                var backupFileName = $"{fileName}.bak.{DateTime.Now.ToString("yyyyMMddHHmmss")}";
                File.Copy(fileName, backupFileName);
            }
        }
        #endregion
    }
}
