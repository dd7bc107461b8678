/*
 * Declares eight named value kinds, Bool through Image, numbered from zero.
 */
namespace Elnebex.Lib.Meta
{
    public enum ElnebexType
    {
        Bool,
        Integer,
        Float,
        String,
        StringMultiline,
        Seed,
        Enum,
        Image
    }
}
