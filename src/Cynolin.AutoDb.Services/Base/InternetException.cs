namespace Cynolin.AutoDb.Services.Base;

/// <summary>
/// Thrown when the backend cannot be reached for want of an internet connection; callers show
/// the offline view and offer a reload.
/// </summary>
public class InternetException : Exception
{
}
