/*
 * Checks a string's length against inclusive bounds. With AutoFix, an out-of-range string is
 * replaced through the ref parameter instead of being reported.
 */
using System;

namespace Elnebex.Lib.Objects.Functions.Constraints
{
    public record ConstraintTextLength(int MinLength, int MaxLength, bool AutoFix) : ElnebexParameterConstraint()
    {
        public override ConstraintError? Check(ref ElnebexValue value)
        {
            if (value.Value is not string str) return null;
            if (str.Length < MinLength || str.Length > MaxLength)
            {
                if (AutoFix)
                {
                    value = new ElnebexValue { Type = value.Type, Value = Fix(str) };
                }
                else
                {
                    return ConstraintError.OutOfRange;
                }
            }
            return null;
        }

        private string Fix(string input)
        {
            // Pads with trailing spaces up to MinLength, so "ab" with MinLength 4 becomes "ab  ".
            // A longer string is cut to its first MaxLength characters.
            if (input.Length < MinLength) return input.PadRight(MinLength);
            if (input.Length > MaxLength) return input.Substring(0, MaxLength);
            return input;
        }
    }
}
