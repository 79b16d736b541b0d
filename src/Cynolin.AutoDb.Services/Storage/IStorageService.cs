/*
 * Stores an item as JSON under a name and reads it back.
 */
namespace Cynolin.AutoDb.Services.Storage;

public interface IStorageService
{
    void StoreJsonItem<T>(string name, T item);
    T? RetrieveJsonItem<T>(string name);
}
