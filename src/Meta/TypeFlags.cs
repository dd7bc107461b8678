/*
 * Declares two named options, Percentage and Plus, with ordinals 0 and 1.
 */
namespace Elnebex.Lib.Meta;

public enum TypeFlags
{
    Percentage,
    Plus,
}
