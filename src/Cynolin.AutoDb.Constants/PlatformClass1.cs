/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
namespace Cynolin.AutoDb.Constants
{
    public class PlatformClass1
    {
        public PlatformClass1()
        {
        }
    }
}
