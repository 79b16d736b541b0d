namespace Cynolin.AutoDb.App.Controls;

/// <summary>
/// What a FahrzeugInformationButton shows in its left cell: the icon when one is set, otherwise
/// the replacement text in its place. A fresh instance has neither, so the cell is empty.
/// </summary>
public class IconizedTextState
{
    public ImageSource Icon { get; set; }

    public string ReplacementValue { get; set; }
}
