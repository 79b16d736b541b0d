/*
 * Holds a single key name, UrlImage360, whose value equals its field name.
 */
namespace Cynolin.AutoDb.Constants;
public static class QueryConstants {
    public const string UrlImage360 = "UrlImage360";
}
