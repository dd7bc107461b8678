/*
 * Three ordered sizes, Small through Large, with ordinals 0, 1 and 2.
 */
namespace Elnebex.Lib.Meta;

public enum TypeWeight
{
    Small,
    Medium,
    Large
}
