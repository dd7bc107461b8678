using Elnebex.Utils;

namespace Elnebex.Lib.Objects.Functions
{
    /// <summary>
    /// Types of reference to use to refer to a function.
    /// </summary>
    public enum ElnebexReference
    {
        /// <summary>
        /// Direct reference, ie ParameterString.
        /// This also requires a lot more code maintenance, and can break silently with a code change.
        /// </summary>
        Direct,

        /// <summary>
        /// A computed hash of the string.
        /// This requires a rainbow-table tool to reverse back to a string.
        /// This will break if a function parameter ID is changed, but it would be for a very good reason.
        /// Prefer <see cref="Hash"/> over <see cref="Direct"/>.
        /// </summary>
        Hash
    }
}
