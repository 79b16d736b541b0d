/*
 * Maps FahrzeugModel items to grouped comparison data. It then sizes that data from a column
 * width, line height and line-break count, and marks cells that differ from a selected column with
 * a highlight colour.
 */
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.App.Comparison;
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Services.Comparison;

public interface IComparisonTableService
{
    IEnumerable<ComparisonDataGroup>
        MapFahrzeugModelToComparisonData(IEnumerable<FahrzeugModel> fahrzeugs);

    void SetContentSizesForTechnicalData(IEnumerable<ComparisonDataGroup> technicalData, double columnWidth,
        double lineHeight, int linebreakAfter);

    void MarkDifferencesInTechnicalData(IEnumerable<ComparisonDataGroup> technicalData, int selectedColumn,
        Color defaultColor, Color highlightColor);
}
