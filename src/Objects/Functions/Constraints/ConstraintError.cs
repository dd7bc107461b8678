/*
 * Failure codes returned by the constraints' Check methods, where null means the value passed.
 */
namespace Elnebex.Lib.Objects.Functions.Constraints
{
    public enum ConstraintError
    {
        OutOfRange, InvalidEnumValue, ImageOutOfRange, RequestedImageSizeOutOfRange, ImagesMustHaveSameSize,
        MustBeSha256HexHash, FileNotFound, FileTooBig, FileInvalidFormat, FileInvalidModelType,
    }
}
