/*
 * Subclasses the Android resource designer class without adding any members.
 */
namespace Cynolin.AutoDb.Models
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
