// Stand-in for the phone's preferences store (Microsoft.Maui.Storage.IPreferences, SharedPreferences
// on Android): values per shared name, kept in one JSON file so they survive a restart.
using System.Text.Json;

namespace Cynolin.AutoDb.Platform;

public sealed class StandInPreferences : IPreferences
{
    private readonly string _file;
    private readonly object _lock = new();
    private readonly Dictionary<string, Dictionary<string, JsonElement>> _stores;

    public StandInPreferences(string file)
    {
        _file = file;
        _stores = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file))
            : [];
    }

    public bool ContainsKey(string key, string sharedName = null)
    {
        lock (_lock) return Store(sharedName).ContainsKey(key);
    }

    public void Remove(string key, string sharedName = null)
    {
        lock (_lock)
        {
            Store(sharedName).Remove(key);
            Save();
        }
    }

    public void Clear(string sharedName = null)
    {
        lock (_lock)
        {
            Store(sharedName).Clear();
            Save();
        }
    }

    /// <summary>Setting null removes the key, as the phone's store does.</summary>
    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (_lock)
        {
            if (value == null)
            {
                Store(sharedName).Remove(key);
            }
            else
            {
                // Any type JSON can serialize is stored here, whereas MAUI's preferences accept
                // only a fixed set of simple types and throw NotSupportedException for others.
                Store(sharedName)[key] = JsonSerializer.SerializeToElement(value);
            }
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        lock (_lock)
        {
            return Store(sharedName).TryGetValue(key, out var value) ? value.Deserialize<T>() : defaultValue;
        }
    }

    private Dictionary<string, JsonElement> Store(string sharedName)
    {
        sharedName ??= "";
        if (!_stores.TryGetValue(sharedName, out var store))
        {
            _stores[sharedName] = store = [];
        }
        return store;
    }

    private void Save()
    {
        File.WriteAllText(_file, JsonSerializer.Serialize(_stores));
    }
}
