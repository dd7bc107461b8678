/*
 * Checks that an integer value lies within the inclusive bounds Min..Max. Each built-in integer
 * type is tested separately because a boxed value only matches a pattern of its exact type.
 * Non-integer values, including floats and strings, pass unchecked.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints
{
    public record ConstraintIntegerRange(long Min, long Max) : ElnebexParameterConstraint()
    {
        public override ConstraintError? Check(ref ElnebexValue value)
        {
            if (value.Value is int intValue)
            {
                if (intValue < Min || intValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is long longValue)
            {
                if (longValue < Min || longValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is short shortValue)
            {
                if (shortValue < Min || shortValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is byte byteValue)
            {
                if (byteValue < Min || byteValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is uint uintValue)
            {
                // A uint widens to long, so this comparison is exact.
                if (uintValue < Min || uintValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is ulong ulongValue)
            {
                // A ulong does not convert implicitly to long, so values above long.MaxValue are
                // rejected before the cast can wrap. For example, 2^63 would become long.MinValue.
                if (ulongValue > long.MaxValue || (long)ulongValue < Min || (long)ulongValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is ushort ushortValue)
            {
                if (ushortValue < Min || ushortValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            else if (value.Value is sbyte sbyteValue)
            {
                if (sbyteValue < Min || sbyteValue > Max) return ConstraintError.OutOfRange;
                return null;
            }
            // Reached for null and for non-integer values, which are accepted.
            return null;
        }
    }
}
