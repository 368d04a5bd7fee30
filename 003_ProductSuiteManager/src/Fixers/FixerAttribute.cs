/*
 * Class attribute, allowed once per class, that gives a fixer its display name and description,
 * which the FixerBase constructor copies into its own properties.
 */
using System;

namespace ProductSuiteManager.Fixers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class FixerAttribute : Attribute
    {
        #region Constructors
        public FixerAttribute(string name)
        {
            Name = name;
        }
        #endregion

        #region Properties
        public string Name { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
