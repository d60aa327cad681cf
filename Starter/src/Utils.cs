/*
 * Declares an empty Utils class, holding no members or state.
 */
namespace Starter
{
    class Utils
    {
    }
}
