namespace Cynolin.AutoDb.Models.Apil.Base;

/// <summary>
/// An image reference by file name; the address is built by the asset URL service.
/// </summary>
public class Bild
{
    public string Name { get; set; }
}
