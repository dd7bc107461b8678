/*
 * Turns a ConstraintError into a readable English sentence for the user. It is an extension
 * method, so callers write error.HumanifyConstraintError() when they report a failed constraint
 * check.
 */
using Elnebex.Lib.Objects.Functions.Constraints;

namespace Elnebex.Lib;

public static class HumanifyExt
{
	public static string HumanifyConstraintError(this ConstraintError constraintError)
	{
		// A value not listed here, such as a newer enum member or a numeric cast outside the
		// defined names, falls back to its ToString text and does not throw.
		return constraintError switch
		{
			ConstraintError.OutOfRange => "The numeric value is out of the accepted range",
			ConstraintError.InvalidEnumValue => "The value is not in the accepted set",
			ConstraintError.ImageOutOfRange => "The input image size is not within the accepted range",
			ConstraintError.RequestedImageSizeOutOfRange => "The requested width/height is too big",
			ConstraintError.ImagesMustHaveSameSize => "Two image parameters are expected to be of the same size",
			ConstraintError.MustBeSha256HexHash => "The value must be a valid SHA256 hash",
			ConstraintError.FileNotFound => "The requested file was not found",
			ConstraintError.FileTooBig => "The specified file is too big",
			ConstraintError.FileInvalidFormat => "The specified file is not of an accepted format",
			ConstraintError.FileInvalidModelType => "The specified file represents a model type that is not supported for this parameter",
			_ => constraintError.ToString()
		};
	}
}
