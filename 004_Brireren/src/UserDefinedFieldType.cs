/*
 * A type chosen for one named field of one file.
 */
namespace Brireren
{
    using System;
    
    public class UserDefinedFieldType
    {
        public string FilePath { get; set; }

        public string FieldName { get; set; }

        public Type Type { get; set; }
    }
}
