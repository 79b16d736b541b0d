/*
 * Reads and stores the app version, and tracks version changes and the first run.
 */
namespace Cynolin.AutoDb.Services.Storage;

public interface IVersionService
{
    float GetCurrentVersion();
    void SetCurrentVersionToStorage();
    bool HasVersionChanged();
    bool IsFirstRun();
    void DisableFirstRun();
}
