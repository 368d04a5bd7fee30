/*
 * Field types the user set per file and field, kept in a CSV file that is watched for changes.
 */
namespace Brireren.Services
{
    using System;
    using System.Threading.Tasks;

    public interface IUserDefinedFieldTypesService
    {
        event EventHandler? UserDefinedFieldTypesChanged;

        void SetFileName(string? fileName = null);
        TypeDescription? GetUserDefinedTypeForField(string filePath, string fieldName);
        Task SaveTypesAsync(string filePath, FieldTypeRecognizer[] fieldTypeRecognizers);
    }
}
