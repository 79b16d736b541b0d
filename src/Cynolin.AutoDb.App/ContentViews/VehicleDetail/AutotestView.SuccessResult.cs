/*
 * Wraps a string in a tuple, pairing it with a true flag.
 */
namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView
{
    private sealed partial class SuccessResult
	{
		private static (string, bool) Create(string value)
		{
			return (value, true);
		}
	}
}
