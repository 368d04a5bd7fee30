/*
 * Returns a recognizer for a file path and name, and can drop its cached recognizers.
 */
namespace Brireren.Services
{
    public interface IFieldTypeRecognizerService
    {
        FieldTypeRecognizer GetFieldTypeRecognizer(string filePath, string name);
        void ClearCache();
    }
}
