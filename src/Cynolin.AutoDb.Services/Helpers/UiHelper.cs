/*
 * Maps numeric grades to colors from five shared hex constants. GetGradeColor uses continuous
 * thresholds, GetBreakdownRatingColor exact values 1 to 5, and both return FFFFFF for null.
 */
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Services.Helpers;

public static class UiHelper
{
    private const string greenDark = "2e7d32";
    private const string green = "95C11F";
    private const string primary = "FFCC00";
    private const string orange = "f18700";
    private const string red = "cc3333";

    public static Color GetGradeColor(double? grade)
    {
        if (!grade.HasValue)
        {
            return Color.FromArgb("FFFFFF");
        }

        // Bands are checked in ascending order with strict less-than, so a boundary belongs to the
        // next band: 1.8 gives green, 3.9 gives orange, and 4.5 or more gives red.
        if (grade < 1.8)
        {
            return Color.FromArgb(greenDark);
        }
        if (grade < 2.7)
        {
            return Color.FromArgb(green);
        }
        if (grade < 3.9)
        {
            return Color.FromArgb(primary);
        }
        if (grade < 4.5)
        {
            return Color.FromArgb(orange);
        }

        return Color.FromArgb(red);
    }

    public static Color GetBreakdownRatingColor(int? grade)
    {
        if (grade.HasValue)
        {
            switch (grade.Value)
            {
                case 1: return Color.FromArgb(greenDark);
                case 2: return Color.FromArgb(green);
                case 3: return Color.FromArgb(primary);
                case 4: return Color.FromArgb(orange);
                case 5: return Color.FromArgb(red);
            }
        }
        // Null and any value outside 1 to 5 end here.
        return Color.FromArgb("FFFFFF");
    }
}
