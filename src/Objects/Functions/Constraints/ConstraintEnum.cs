/*
 * Restricts a string value to a fixed list of allowed strings, with an optional display name for
 * each. WithAlso returns a new, extended constraint and leaves this one unchanged. TryGetNiceName
 * falls back to the raw string when no name is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnebex.Lib.Objects.Functions.Constraints
{
    public record ConstraintEnum(string[] Values, Dictionary<string, string>? NiceNames = null) : ElnebexParameterConstraint()
    {
        public ConstraintEnum WithAlso(string value, string niceName)
        {
            var arr = new string[Values.Length + 1];
            // Copies the dictionary so that the source record's names are left unchanged.
            var ndict = NiceNames is null ? new Dictionary<string, string>() : new Dictionary<string, string>(NiceNames);
            Array.Copy(Values, arr, Values.Length);
            arr[arr.Length - 1] = value;
            ndict[value] = niceName;
            return new ConstraintEnum(arr, ndict);
        }

        public string TryGetNiceName(string rawValue)
        {
            if (NiceNames is null) return rawValue;
            return NiceNames.TryGetValue(rawValue, out string? name) ? name : rawValue;
        }

        public override ConstraintError? Check(ref ElnebexValue value)
        {
            string? str = value.Value as string;
            // Non-string values pass. Contains on string[] uses the default comparer, so matching
            // is ordinal and case-sensitive.
            if (str is not null)
            {
                if (!Values.Contains(str))
                {
                    return ConstraintError.InvalidEnumValue;
                }
            }
            return null;
        }
    }
}
