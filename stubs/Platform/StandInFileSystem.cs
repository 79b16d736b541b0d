// Stand-in for the phone's file system (Microsoft.Maui.Storage.IFileSystem): app data and cache
// folders under the platform's data folder; the app package is the folder the app runs from.

namespace Cynolin.AutoDb.Platform;

public sealed class StandInFileSystem : IFileSystem
{
    public StandInFileSystem(string dataFolder)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(dataFolder, "data")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;
    }

    public string CacheDirectory { get; }
    public string AppDataDirectory { get; }

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}
