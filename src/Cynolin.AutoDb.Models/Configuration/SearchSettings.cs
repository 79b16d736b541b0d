/*
 * Search configuration holding the maximum number of results to return.
 */
namespace Cynolin.AutoDb.Models.Configuration;

public class SearchSettings
{
    public int MaxResults { get; set; }
}
