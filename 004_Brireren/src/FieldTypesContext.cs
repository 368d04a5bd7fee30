/*
 * Holds a data source together with the field type recognizers for it.
 */
namespace Brireren
{
    public class FieldTypesContext
    {
        public string DataSource { get; set; }

        public FieldTypeRecognizer[] Fields { get; set; }
    }
}
