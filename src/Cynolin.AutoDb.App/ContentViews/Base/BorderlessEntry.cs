namespace Cynolin.AutoDb.App.ContentViews.Base;

/// <summary>
/// Declares no members of its own, so it behaves exactly like Entry.
/// </summary>
public class BorderlessEntry : Entry
{
}
