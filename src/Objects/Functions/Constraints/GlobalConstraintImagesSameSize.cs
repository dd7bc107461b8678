/*
 * Fails when two named image parameters differ in width or height. It passes when either parameter
 * is absent or not an image, and it never resizes.
 */
using Elnebex.Lib.Interfaces;

namespace Elnebex.Lib.Objects.Functions.Constraints;
public record GlobalConstraintImagesSameSize(string Parameter1, string Parameter2) : ElnebexGlobalConstraint
{
	public override ConstraintError? Check(ElnebexValueMap input)
	{
		// check if we have both images:
		if (input.TryGetValue(this.Parameter1, out var param1))
		{
			if (param1.Value is IElnebexImage image1)
			{
				if (input.TryGetValue(this.Parameter2, out var param2))
				{
					if (param2.Value is IElnebexImage image2)
					{
						if (image1.Width != image2.Width || image1.Height != image2.Height)
							return ConstraintError.ImagesMustHaveSameSize;
					}
				}
			}
		}

		return null;
	}
}
