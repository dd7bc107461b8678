/*
 * Accepts every value, because Check performs no lookup and returns null.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints
{
    public record ContraintLoraExists : ElnebexParameterConstraint
    {
        public override ConstraintError? Check(ref ElnebexValue value)
        {
            // no off-line check
            return null;
        }
    }
}
