/*
 * Static shorthands that build parameter constraints: integer and float ranges, text length
 * limits, and enum choices whose allowed keys map to display labels. The single-value helpers pin
 * a range or enum to one accepted value by using the same bound or key on both sides.
 */
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects.Functions.Constraints;
using Elnebex.Utils;

namespace Elnebex.Lib.Objects.Functions;

public static class CompatExt
{
    public static ElnebexParameterConstraint BoundsInt(long min, long max) => new ConstraintIntegerRange(min, max);
    public static ElnebexParameterConstraint BoundsFloat(double min, double max) => new ConstraintFloatRange(min, max);
    /// <summary>
    /// Spans 0 to 4294967295, and a new constraint is built on each read.
    /// </summary>
    public static ElnebexParameterConstraint UInt32 => BoundsInt(0, uint.MaxValue);

    public static ConstraintEnum Enum(IEnumerable<KeyValuePair<string, string>> niceNames)
    {
        // Materialised once so the keys array and the label dictionary come from the same pass; a
        // repeated key makes ToDictionary throw ArgumentException.
        var pairs = niceNames.ToList();
        return new ConstraintEnum(
            pairs.Select(x => x.Key).ToArray(),
            pairs.ToDictionary(x => x.Key, x => x.Value)
        );
    }

    public static ElnebexParameterConstraint[] FromEnum<T>() where T : struct, System.Enum =>
        new ConstraintEnum(
            System.Enum.GetNames(typeof(T)),
            System.Enum.GetNames(typeof(T)).ToDictionary(x => x, x => x)
        );

    public static ElnebexParameterConstraint[] Constant(string value) => new ConstraintEnum(
        new[] { value },
        new Dictionary<string, string>
        {
            { value, value }
        }
    );

    public static ElnebexParameterConstraint[] Constant(long value) => new ConstraintIntegerRange(value, value);
    public static ElnebexParameterConstraint[] Constant(double value) => new ConstraintFloatRange(value, value);

    public static ElnebexParameterConstraint[] TextLength(int minLength, int maxLength, bool auto = false) =>
        new ConstraintTextLength(minLength, maxLength, auto);
}
