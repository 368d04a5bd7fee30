/*
 * Stores a value under an integer key and retrieves it by that key.
 */
namespace Brireren.Services
{
    public interface IDragAndDropService
    {
        int SetData(object value);

        object GetData(int key);
    }
}
