/*
 * Declares an empty internal class with no members in the utilities namespace.
 */
namespace StormQ2_Dev2.Utilities
{
    class GlobalClasses
    {
        
    }
}
