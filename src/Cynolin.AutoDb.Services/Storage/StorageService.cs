using Newtonsoft.Json;

namespace Cynolin.AutoDb.Services.Storage
{
    /// <summary>
    /// Stores values as JSON strings in MAUI Preferences.
    /// </summary>
    public class StorageService : IStorageService
    {
        /// <summary>
        /// Stores a serialized JSON item in the key-value store
        /// </summary>
        public void StoreJsonItem<T>(string name, T item) 
        {
            string serializedItem = JsonConvert.SerializeObject(item);
            Preferences.Default.Set(name, serializedItem);
        }

        /// <summary>
        /// Retrieves a deserialized JSON item from the key-value store
        /// </summary>
        public T? RetrieveJsonItem<T>(string name)
        {
            // A missing key returns default, which is null for reference types. Invalid JSON
            // throws from Json.NET, and callers handle that.
            var item = Preferences.Default.Get<string>(name, null);
            if (item != null)
            {
                return JsonConvert.DeserializeObject<T>(item);
            }
            return default;
        }
    }
}
