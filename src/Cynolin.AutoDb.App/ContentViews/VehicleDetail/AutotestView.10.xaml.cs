namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView
{
    private sealed partial class ks
	{
		/// <summary>
		/// Always succeeds; null input comes back as null with true.
		/// </summary>
		private static (string, bool) dfk(string value)
		{
			return (value, true);
		}
	}
}
