using Catel;
using Catel.Reflection;

namespace Brireren.Licensing
{
    /// <summary>
    /// Class to describe a derived license usage.
    /// </summary>
    /// <remarks>In order to use this class, implement the <see cref="LibraryLicenseValidationService.GetAllowedDerivedLicenses()"/> method.</remarks>
    public class DerivedLicenseUsage
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DerivedLicenseUsage"/> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="assemblyNamePattern">The assembly name pattern.</param>
        /// <remarks>In order to use this class, implement the <see cref="LibraryLicenseValidationService.GetAllowedDerivedLicenses()"/> method.</remarks>
        public DerivedLicenseUsage(string productName, string assemblyNamePattern, string? companyName = null)
        {
            Argument.IsNotNull(() => productName);
            Argument.IsNotNull(() => assemblyNamePattern);

            AssemblyNamePattern = assemblyNamePattern;
            ProductName = productName;
            CompanyName = companyName ?? GetType().Assembly.Company();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the assembly name pattern.
        /// </summary>
        /// <value>The assembly name pattern.</value>
        public string AssemblyNamePattern { get; private set; }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName { get; private set; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; private set; }
        #endregion
    }
}
