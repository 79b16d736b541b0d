/*
 * Shapes comparison tables. Each ComparisonDataGroup holds rows, and each ComparisonDataRow holds
 * one ComparisonDataCarEntry per compared car with its value text and color settings. Height and
 * width fields carry layout sizes, and groups start closed.
 */
namespace Cynolin.AutoDb.Models.App.Comparison;

public class ComparisonDataCarEntry
{
    public string Value { get; set; }
    public ComparisonColorSettings ColorSettings { get; set; }
}

public class ComparisonDataGroup
{
    public string Name { get; set; }
    public List<ComparisonDataRow> DataRows { get; set; }
    public double ContentHeight { get; set; }
    public double ColumnWidth { get; set; }
    public bool IsOpen { get; set; } = false;
    public bool IsSelected { get; set; }
}

public class ComparisonDataRow
{
    public string Name { get; set; }
    public List<ComparisonDataCarEntry> EntriesPerCar { get; set; }
    public double RowHeight { get; set; }
}
