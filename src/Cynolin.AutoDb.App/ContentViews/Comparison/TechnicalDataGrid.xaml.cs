/*
 * Builds a grid of framed comparison cells each time TechnicalData is assigned. The
 * property-changed callback first sets the column definitions, one per car entry in the first data
 * row and each ColumnWidth wide. It then sets one row definition per data row at that row's
 * RowHeight. Finally it fills the grid with cells. Each cell is a Frame showing the row name above
 * the car's value, styled with the "FrameRect" and "labelHeaderXS" application resources. Every
 * rebuild clears the existing definitions and children first, so assigning a new group replaces
 * the grid rather than adding to it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Cynolin.AutoDb.Models.App.Comparison;
using CommunityToolkit.Maui.Extensions;

namespace Cynolin.AutoDb.App.ContentViews.Comparison;

public partial class TechnicalDataGrid : ContentView
{
    #region Properties

    /// <summary>
    /// GenerateGrid is registered as the property-changed callback, and the default value is null,
    /// so the grid stays empty until a group is assigned.
    /// </summary>
    public static readonly BindableProperty TechnicalDataProperty = BindableProperty.Create(
        nameof(TechnicalData),
        typeof(ComparisonDataGroup),
        typeof(TechnicalDataGrid),
        null,
        BindingMode.OneWay,
        null,
        GenerateGrid);

    public ComparisonDataGroup TechnicalData
    {
        get => (ComparisonDataGroup)GetValue(TechnicalDataProperty);
        set => SetValue(TechnicalDataProperty, value);
    }

    #endregion

    #region Constructor

    public TechnicalDataGrid()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    private static void GenerateGrid(BindableObject bindable, object oldValue, object newValue)
    {
        // Assigning null leaves the previously built grid untouched.
        if (bindable == null || newValue == null)
        {
            return;
        }

        var view = (TechnicalDataGrid)bindable;
        var dataGroup = (ComparisonDataGroup)newValue;

        // Get the main grid
        var grid = view._dataGrid;

        // The column count is taken from the first row alone, and First() throws when DataRows is
        // empty.
        var columnCount = dataGroup.DataRows.First().EntriesPerCar.Count;

        // Column-Definitions
        GenerateColumnDefinitions(grid, columnCount, dataGroup.ColumnWidth);

        // Row-Definitions
        GenerateRowDefinitions(grid, dataGroup.DataRows);

        object frameTryResult;
        // If a key is not found, the out value is null and the "as Style" cast below yields null,
        // so the cells are built without that style.
        Application.Current.Resources.TryGetValue("FrameRect", out frameTryResult);

        object labelHeaderTryResult;
        Application.Current.Resources.TryGetValue("labelHeaderXS", out labelHeaderTryResult);

        var frameRectStyle = frameTryResult as Style;
        var labelHeaderStyleXS = labelHeaderTryResult as Style;

        //Insert the actual values
        PopulateCells(grid, dataGroup.DataRows, frameRectStyle, labelHeaderStyleXS);
    }

    private static void GenerateColumnDefinitions(Grid grid, int columnCount, double columnWidth)
    {
        grid.ColumnDefinitions.Clear();

        for (var i = 0; i < columnCount; i++)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition(columnWidth));
        }
    }

    private static void GenerateRowDefinitions(Grid grid, List<ComparisonDataRow> rows)
    {
        grid.RowDefinitions.Clear();

        foreach (var row in rows)
        {
            grid.RowDefinitions.Add(new RowDefinition(row.RowHeight));
        }
    }

    private static void PopulateCells(Grid grid, IEnumerable<ComparisonDataRow> rowEntries, Style frameRect,
        Style labelHeaderStyle)
    {
        // Clearing the children keeps cells from a previous group from staying under the new ones.
        grid.Children.Clear();

        var rowIndex = 0;
        foreach (var row in rowEntries)
        {
            var columnIndex = 0;
            foreach (var carEntry in row.EntriesPerCar)
            {
                var singleCellLayout = GenerateLayoutForSingleCell(row.Name, carEntry, frameRect, labelHeaderStyle);

                // Positions follow the enumeration order, so the third entry of the second row
                // goes to row 1, column 2.
                Grid.SetRow(singleCellLayout, rowIndex);
                Grid.SetColumn(singleCellLayout, columnIndex);
                grid.Add(singleCellLayout);

                columnIndex++;
            }

            rowIndex++;
        }
    }

    private static Microsoft.Maui.Controls.Frame GenerateLayoutForSingleCell(string name,
        ComparisonDataCarEntry carEntry, Style frameRect,
        Style labelHeaderStyle)
    {
        // CurrentColor takes priority, and DefaultColor is used only when CurrentColor is null.
        var mainLayout = new Microsoft.Maui.Controls.Frame
        {
            Style = frameRect,
            BackgroundColor = carEntry.ColorSettings.CurrentColor ?? carEntry.ColorSettings.DefaultColor
        };
        var innerGrid = new Grid();

        innerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        innerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        innerGrid.Padding = new Thickness(16, 12);
        var nameLabel = new Label
        {
            Text = name,
            Style = labelHeaderStyle,
            VerticalTextAlignment = TextAlignment.End,
        };

        var valueLabel = new Label
        {
            Text = carEntry.Value
        };


        // The name label stays in the default row 0, so it sits above the value, and both rows
        // size to their content.
        Grid.SetRow(valueLabel, 1);

        innerGrid.Add(nameLabel);
        innerGrid.Add(valueLabel);

        mainLayout.Content = innerGrid;
        return mainLayout;
    }

    #endregion
}
