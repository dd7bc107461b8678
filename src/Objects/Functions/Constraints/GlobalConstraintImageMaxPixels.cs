/*
 * Caps width times height in the input map. When both are integers and their product exceeds
 * TotalPixels, it either errors or, with AutoFix, overwrites both with a size of about the same
 * aspect ratio whose area approximates the cap.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints;
public record GlobalConstraintImageMaxPixels(int TotalPixels, bool AutoFix) : ElnebexGlobalConstraint
{

	public override ConstraintError? Check(ElnebexValueMap input)
	{
		if (input.TryGetInteger("width", out long width) && input.TryGetInteger("height", out long height))
		{
			// The product is computed in long, so large sizes do not overflow int.
			var totalPixels = width * height;

			if (totalPixels > this.TotalPixels)
			{
				if (!this.AutoFix)
                    return ConstraintError.RequestedImageSizeOutOfRange;

				var (newWidth, newHeight) = ResizeToApproximateTotalPixels((int)width, (int)height, this.TotalPixels);

				input["width"] = ElnebexValue.Integer(newWidth);
                input["height"] = ElnebexValue.Integer(newHeight);
			}
		}

		return null;
	}

	public static (int width, int height) ResizeToApproximateTotalPixels(int width, int height, int targetTotalPixels)
	{
		if (width <= 0) throw new ArgumentOutOfRangeException(nameof(width), width, "width must be > 0");
		if (height <= 0) throw new ArgumentOutOfRangeException(nameof(height), height, "height must be > 0");
		if (targetTotalPixels <= 0) throw new ArgumentOutOfRangeException(nameof(targetTotalPixels), targetTotalPixels, "targetTotalPixels must be > 0");

		// For 1920x1080 with a target of 1048576, the aspect is about 1.778, the width is about
		// 1365.3 and the height 768. That gives 1365x768, with rounding leaving the area slightly
		// off the target.
		double aspect = (double)width / height;

		// width = sqrt(targetTotalPixels * aspect)
		double newWidthD = Math.Sqrt(targetTotalPixels * aspect);
		double newHeightD = targetTotalPixels / newWidthD;

		return ((int)Math.Round(newWidthD), (int)Math.Round(newHeightD));
	}

}
