/*
 * Backend configuration: a UseApim flag beside separate Apil (address, user, password) and Apim
 * (address, subscription key) blocks, plus a cache lifetime given in hours.
 */
namespace Cynolin.AutoDb.Models.Configuration;

public class BackendSettings
{
    public bool UseApim { get; set; }
    
    public ApilSettings Apil { get; set; }
    public ApimSettings Apim { get; set; }
    public int CacheLifeTimeHours { get; set; }
}

public class ApilSettings
{
    public string Url { get; set; }
    public string User { get; set; }
    public string Password { get; set; }
}

public class ApimSettings
{
    public string Url { get; set; }
    public string SubscriptionKey { get; set; }
}
