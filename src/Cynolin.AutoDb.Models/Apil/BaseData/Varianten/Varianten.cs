namespace Cynolin.AutoDb.Models.Apil.BaseData.Varianten;

/// <summary>
/// A model with one of its variants, as the search model may hold it.
/// </summary>
public class ModellMitVariante
{
}
