/*
 * An empty class whose parameterless constructor does nothing.
 */
namespace Cynolin.AutoDb.Models 
{
    public class PlatformClass1
    {
        public PlatformClass1() 
        {
            
        }
    }
}
