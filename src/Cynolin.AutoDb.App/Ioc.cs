namespace Cynolin.AutoDb.App;

/// <summary>
/// The app's service provider for code that is created outside the container; MauiProgram sets it
/// once the app is built.
/// </summary>
public static class Ioc
{
    public static IServiceProvider Current { get; set; }
}
