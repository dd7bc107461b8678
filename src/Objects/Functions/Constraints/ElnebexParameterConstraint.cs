/*
 * Per-parameter constraints that check one value passed by reference and return a ConstraintError
 * on failure or null on success. Some repair a failing value in place instead of erroring: the
 * image size check rescales the image, and the bool check substitutes the expected value. The
 * float range check only reports.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints;

public abstract record ElnebexParameterConstraint : ElnebexBaseConstraint
{
	public static implicit operator ElnebexParameterConstraint[](ElnebexParameterConstraint constraint) => [constraint];
	public abstract ConstraintError? Check(ref ElnebexValue value);
}

public record ConstraintImageSize(int Min, int Max, bool AutoScale = true) : ElnebexParameterConstraint
{
	public override ConstraintError? Check(ref ElnebexValue value)
	{
		// The cast assumes the value holds an image and throws otherwise, unlike the other checks,
		// which let foreign types pass.
		var image = (Interfaces.IElnebexImage)value.Value;

		// Both dimensions must lie within Min and Max, so with Min 64 and Max 1024 both 2000x500
		// and 1000x32 fail.
		var sizeOk = image.Width >= Min && image.Height >= Min && image.Width <= Max && image.Height <= Max;

		if (!sizeOk)
		{
			if (!this.AutoScale)
				return ConstraintError.ImageOutOfRange;

			var (newWidth, newHeight) = CalculateClampedSize(image.Width, image.Height);
			var newImage = image.Resize(newWidth, newHeight);

			// Assigning through the ref parameter is how the caller receives the resized image.
			value = ElnebexValue.Image(newImage);
		}

		return null;
	}

	/// <summary>
	/// The scale factor can exceed 1, so too-small images are enlarged toward Max rather than Min.
	/// With Max 1024, a 32x32 image gets factor 32 and becomes 1024x1024.
	/// </summary>
	private (int width, int height) CalculateClampedSize(int imgWidth, int imgHeight)
	{
		// Calculate the ratio based on Max constraint
		double scaleToMaxWidth = (double)Max / imgWidth;
		double scaleToMaxHeight = (double)Max / imgHeight;

		// Use the smaller ratio so both dimensions constrained by Max
		double scaleFactor = Math.Min(scaleToMaxWidth, scaleToMaxHeight);

		// Calculate new width and height based on that scale
		int scaledWidth = (int)Math.Round(imgWidth * scaleFactor);
		int scaledHeight = (int)Math.Round(imgHeight * scaleFactor);

		// Clamp each dimension between Min and Max
		int newWidth = Math.Clamp(scaledWidth, Min, Max);
		int newHeight = Math.Clamp(scaledHeight, Min, Max);

		return (newWidth, newHeight);
	}
}

public record ConstraintBool(bool expected, bool AutoFix) : ElnebexParameterConstraint
{
	public override ConstraintError? Check(ref ElnebexValue value)
	{
		// Non-bool values pass without any check.
		if (value.Value is bool boolValue)
		{
			if (boolValue != expected)
			{
                if (!AutoFix)
				    return ConstraintError.OutOfRange;

                value = ElnebexValue.Bool(expected);

            }
        }

		return null;
	}
}

public record ConstraintFloatRange(double MinValue, double MaxValue) : ElnebexParameterConstraint
{
	public override ConstraintError? Check(ref ElnebexValue value)
	{
		if (value.Value is float floatValue)
		{
			// NaN is tested explicitly because comparisons with NaN are always false and would
			// otherwise let it through.
			if (floatValue < MinValue || floatValue > MaxValue || float.IsNaN(floatValue))
				return ConstraintError.OutOfRange;
		}
		else if (value.Value is double doubleValue)
		{
			if (doubleValue < MinValue || doubleValue > MaxValue || double.IsNaN(doubleValue))
				return ConstraintError.OutOfRange;
		}
		return null;
	}
}
