/*
 * One crash test result row: a label, the fulfilment text and its percentage value.
 */
namespace Cynolin.AutoDb.Models.App.Fahrzeug;

public class FahrzeugCrashtestErgebnisItemModel
{
    public string Bezeichnung { get; set; }
    public string Erfuellungsgrad { get; set; }
    public double ErfuellungsgradProzent { get; set; }
}
