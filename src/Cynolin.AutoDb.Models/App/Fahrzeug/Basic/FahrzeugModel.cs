/*
 * A minimal vehicle model that carries nothing but an integer Id.
 */
using Cynolin.AutoDb.Models.Apil.BaseData.MarkeSingle;

namespace Cynolin.AutoDb.Models.App.Fahrzeug.Basic;

public class FahrzeugModel
{
    public int Id { get; set; }
}
