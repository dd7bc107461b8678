/*
 * Abstract constraint that checks the whole input map. Check returns null when the input passes,
 * and a single constraint converts implicitly to a one-element array.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints;
public abstract record ElnebexGlobalConstraint : ElnebexBaseConstraint
{
    public static implicit operator ElnebexGlobalConstraint[](ElnebexGlobalConstraint constraint) => [constraint];
    public abstract ConstraintError? Check(ElnebexValueMap input);
}
