/*
 * Lets callers write a constraint list as variadic arguments, and each Define hands back the
 * params array it receives unchanged.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints;

public static class C
{
    public static ElnebexGlobalConstraint[] Define(params ElnebexGlobalConstraint[] constraints) => constraints;
    public static ElnebexParameterConstraint[] Define(params ElnebexParameterConstraint[] constraints) => constraints;
}
