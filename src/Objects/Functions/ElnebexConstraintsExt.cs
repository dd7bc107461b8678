/*
 * Query helpers over parameter constraint arrays: type checks, first-match lookups, and min or max
 * text taken from whichever range constraint is present.
 */
using System.Globalization;
using Elnebex.Lib.Objects.Functions.Constraints;

namespace Elnebex.Lib.Objects.Functions;

public static class ElnebexConstraintsExt
{
    public static bool IsEnum(this ElnebexParameterConstraint[] self) => self.Is<ConstraintEnum>();

    public static bool Is<T>(this ElnebexParameterConstraint[]? obj)
    {
        // A null array yields false rather than throwing.
        return obj?.Any(x => x is T) == true;
    }

    public static bool TryGet<T>(this ElnebexParameterConstraint[]? obj, out T? result) where T : ElnebexParameterConstraint
    {
        result = obj?.FirstOrDefault(x => x is T) as T;
        return result != null;
    }

    public static T? Get<T>(this ElnebexParameterConstraint[] constraints) where T : ElnebexParameterConstraint
    {
        return constraints.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// A float range wins over an integer range, and its bound is formatted with the invariant
    /// culture; null comes back when neither range exists.
    /// </summary>
    public static string? GetMinAsString(this ElnebexParameterConstraint[] constraints) =>
        constraints.Get<ConstraintFloatRange>()?.MinValue.ToString(CultureInfo.InvariantCulture) ??
        constraints.Get<ConstraintIntegerRange>()?.Min.ToString();

    public static string? GetMaxAsString(this ElnebexParameterConstraint[] constraints) =>
        constraints.Get<ConstraintFloatRange>()?.MaxValue.ToString(CultureInfo.InvariantCulture) ??
        constraints.Get<ConstraintIntegerRange>()?.Max.ToString();
}
