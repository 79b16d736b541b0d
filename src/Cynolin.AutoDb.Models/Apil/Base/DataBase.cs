namespace Cynolin.AutoDb.Models.Apil.Base;

/// <summary>
/// Payload carrying the number of entries the backend found; zero means there is nothing to show.
/// </summary>
public class DataBase
{
    public int Anzahl { get; set; }
}
