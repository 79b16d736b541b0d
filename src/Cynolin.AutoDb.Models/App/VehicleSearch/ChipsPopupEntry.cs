/*
 * One selectable chip value with its selection state and an optional source that is null when
 * omitted.
 */
namespace Cynolin.AutoDb.Models.App.VehicleSearch;

public class ChipsPopupEntry
{
    public ChipsPopupEntry(string value, bool selected, string source = null)
    {
        Value = value;
        Selected = selected;
        Source = source;
    }

    public string Value { get; set; }
    public bool Selected { get; set; }
    public string Source { get; set; }
}
