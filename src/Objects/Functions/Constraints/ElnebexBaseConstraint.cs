/*
 * Empty root record from which the global and parameter constraint kinds derive.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints;
public record ElnebexBaseConstraint
{
}
