/*
 * Pairs an entity name with a field name. Both are fixed at construction.
 */
namespace Brireren.DataValidation
{
    public class FieldReference
    {
        public FieldReference(string entityName, string fieldName)
        {
            Entity = entityName;
            Name = fieldName;
        }

        public string Entity { get; private set; }
        public string Name { get; private set; }
    }
}
