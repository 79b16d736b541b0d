namespace Cynolin.AutoDb.Models.App.Fahrzeug;

/// <summary>
/// Display state of the breakdowns, defects and recalls module; each Not… flag is the opposite of
/// its partner.
/// </summary>
public class FahrzeugPanneRueckrufeModel
{
    public double PannenLegendeWidthRequest { get; set; }
    public double PannenLegendeCollectionWidthRequest { get; set; }

    public bool RecallsVisible { get; set; }
    public bool RecallsNotVisible => !RecallsVisible;

    public bool MaengelVisible { get; set; }
    public bool MaengelNotVisible => !MaengelVisible;

    public bool PannenStatistikVisible { get; set; }
}
