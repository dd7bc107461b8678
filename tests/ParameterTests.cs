/*
 * Tests single catalog parameters: how defaults and constraint sets change with the tier, and how
 * each constraint kind judges or rewrites one value. Check wraps a raw object in an ElnebexValue,
 * runs the only constraint of the array through its by-ref Check and returns both the error and
 * the resulting payload, so auto-fixes such as padding, cutting and image scaling can be asserted.
 * Error codes come from ConstraintError by static import.
 */
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects.Functions;
using Elnebex.Lib.Objects.Functions.Constraints;
using static Elnebex.Lib.Objects.Functions.Constraints.ConstraintError;
using static Elnebex.Lib.Tests.CatalogTests;

namespace Elnebex.Lib.Tests;

public class ParameterTests
{
	/// <summary>
	/// Single throws unless the array holds exactly one constraint; the wrapped value has no Type
	/// set, only a payload.
	/// </summary>
	static ConstraintError? Check(ElnebexParameterConstraint[] constraints, object? raw, out object? result)
	{
		var value = new ElnebexValue { Value = raw };
		var error = constraints.Single().Check(ref value);
		result = value.Value;
		return error;
	}

	static ConstraintError? Check(ElnebexParameterConstraint[] constraints, object? raw) => Check(constraints, raw, out _);

	[Fact]
	public void Defaults_FreeFallsBackToPaidOnlyWhereAsked()
	{
		var steps = Input("text2image", "steps");
		var guidance = Input("text2image", "guidance");
		Assert.Equal("16", steps.GetDefaultValue(true));
		Assert.Equal("30", steps.GetActiveDefault(false));
		Assert.Equal("7", guidance.GetDefaultValue(true));
		Assert.Equal("7", guidance.GetActiveDefault(true));
		Assert.Equal("16", steps.GetDefaultValueWith(true));
		Assert.Equal("7", guidance.GetDefaultValueWith(false));
		// guidance has no free-specific default: GetDefaultValueWith(true) gives null, while
		// GetDefaultValue(true) and GetActiveDefault(true) fall back to the paid 7.
		Assert.Null(guidance.GetDefaultValueWith(true));
	}

	[Fact]
	public void ActiveConstraints_FreeSetElseFallback()
	{
		Assert.Equal("16", Input("text2image", "steps").GetActiveConstraints(true).GetMaxAsString());
		Assert.Equal("150", Input("text2image", "steps").GetActiveConstraints(false).GetMaxAsString());
		Assert.Equal("-20", Input("text2image", "guidance").GetActiveConstraints(true).GetMinAsString());
		// No constraints at all in this tier yields null rather than an empty array, which is why
		// callers add an empty fallback.
		Assert.Null(Input("text2image_sdxl", "transparent_background").GetActiveConstraints(true));

		var text2image = Catalog.Functions["text2image"];
		// text2image has one function constraint for paid and two for free.
		Assert.Single(text2image.GetActiveConstraints(false));
		Assert.Equal(2, text2image.GetActiveConstraints(true).Length);
		var inpainting = Catalog.Functions["inpainting"];
		// inpainting has no free-specific set, so the free tier returns the very same array
		// instance.
		Assert.Same(inpainting.Constraints, inpainting.GetActiveConstraints(true));
		// upscale gives empty arrays, not null, in both tiers.
		Assert.Empty(Catalog.Functions["upscale"].GetActiveConstraints(true));
		Assert.Empty(Catalog.Functions["upscale"].GetActiveConstraints(false));
	}

	[Fact]
	public void NumericRanges_CheckEveryNumericType()
	{
		var steps = Input("text2image", "steps").Constraints;
		Assert.Null(Check(steps, 150L));
		Assert.Equal(OutOfRange, Check(steps, 151L));
		// 9 and 5 fail while 10 passes, so the steps range is 10 to 150.
		Assert.Equal(OutOfRange, Check(steps, 9));
		Assert.Equal(OutOfRange, Check(steps, (byte)5));
		Assert.Null(Check(steps, (ushort)10));
		Assert.Null(Check(steps, 1.5));
		Assert.Equal(OutOfRange, Check(CompatExt.UInt32, -1L));
		Assert.Null(Check(CompatExt.UInt32, uint.MaxValue));
		// A ulong equal to long.MaxValue passes and one more fails, so values above the long range
		// are caught rather than wrapping.
		Assert.Null(Check(CompatExt.BoundsInt(long.MinValue, long.MaxValue), (ulong)long.MaxValue));
		Assert.Equal(OutOfRange, Check(CompatExt.BoundsInt(long.MinValue, long.MaxValue), (ulong)long.MaxValue + 1));

		var strength = Input("image2image", "strength").Constraints;
		Assert.Null(Check(strength, 1.0));
		Assert.Equal(OutOfRange, Check(strength, 1.01));
		Assert.Equal(OutOfRange, Check(strength, -0.5f));
		// NaN is out of range for both double and float payloads.
		Assert.Equal(OutOfRange, Check(strength, double.NaN));
		Assert.Equal(OutOfRange, Check(strength, float.NaN));
		Assert.Null(Check(strength, 5L));
		Assert.Equal("1", Input("edit-image", "image_guidance").Constraints.GetMinAsString());
		Assert.Equal("2.5", Input("edit-image", "image_guidance").Constraints.GetMaxAsString());
		Assert.Null(Input("text2image", "format").Constraints.GetMaxAsString());
	}

	[Fact]
	public void Enums_MatchExactValuesPerTier()
	{
		var format = Input("text2image", "format").Constraints;
		Assert.True(format.IsEnum());
		Assert.Null(Check(format, "webp"));
		// Enum matching is exact and case-sensitive, so "PNG" does not match "png".
		Assert.Equal(InvalidEnumValue, Check(format, "PNG"));
		Assert.Null(Check(format, 3L));

		var sampler = Input("text2image", "sampler");
		Assert.Null(Check(sampler.GetActiveConstraints(false), "k_lms"));
		// k_lms is allowed for paid but not free, and "auto" is in neither base list.
		Assert.Equal(InvalidEnumValue, Check(sampler.GetActiveConstraints(true), "k_lms"));
		Assert.Equal(InvalidEnumValue, Check(sampler.Constraints, "auto"));

		Assert.True(Input("text2image_sdxl", "sampler").GetActiveConstraints(true).TryGet(out ConstraintEnum? xl));
		Assert.Equal("Auto", xl!.TryGetNiceName("auto"));
		Assert.Equal("Euler", xl.TryGetNiceName("euler"));
		// A value with no nice name comes back unchanged.
		Assert.Equal("k_lms", xl.TryGetNiceName("k_lms"));
		// TryGet on a null constraint array returns false instead of throwing.
		Assert.False(((ElnebexParameterConstraint[]?)null).TryGet(out ConstraintEnum? none));
		Assert.False(Input("text2image", "lora1").Constraints.Is<ConstraintEnum>());
	}

	[Fact]
	public void TextAndBool_RejectOrAutoFix()
	{
		var prompt = Input("text2image", "prompt").Constraints;
		Assert.Null(Check(prompt, new string('a', 1000)));
		Assert.Equal(OutOfRange, Check(prompt, new string('a', 1001)));

		// With these arguments, short text is padded with spaces to 4 and long text cut to 6
		// instead of being rejected.
		var fixing = CompatExt.TextLength(4, 6, true);
		Assert.Null(Check(fixing, "ab", out var padded));
		Assert.Equal("ab  ", padded);
		Assert.Null(Check(fixing, "abcdefgh", out var cut));
		Assert.Equal("abcdef", cut);
		var multiline = ElnebexValue.StringMultiline("abcdefgh");
		Assert.Null(fixing.Single().Check(ref multiline));
		// The fix keeps the StringMultiline type rather than turning the value into a plain
		// string.
		Assert.Equal(ElnebexType.StringMultiline, multiline.Type);

		var refiner = Input("text2image_sdxl", "refiner").GetActiveConstraints(true);
		Assert.Null(Check(refiner, true, out var fixedBool));
		// In the free tier the refiner value true is rewritten to false with no error.
		Assert.Equal(false, fixedBool);
		Assert.Equal(OutOfRange, Check(new ConstraintBool(false, false), true));
		Assert.Null(Check(Input("text2image", "lora1").Constraints, "not a hash"));
	}

	[Fact]
	public void ImageSize_ResizesOrRejects()
	{
		var initImage = Input("image2image", "init_image");
		Assert.Null(Check(initImage.GetActiveConstraints(false), new TestImage(2000, 1000), out var scaled));
		// 2000x1000 is scaled so its long side is 1024, keeping the 2:1 ratio.
		Assert.Equal(new TestImage(1024, 512), scaled);
		Check(initImage.Constraints, new TestImage(1122, 800), out var exact);
		// 800 × 1024 / 1122 ≈ 730.09, truncated to 730.
		Assert.Equal(new TestImage(1024, 730), exact);
		Assert.Null(Check(initImage.GetActiveConstraints(true), new TestImage(1024, 512), out var free));
		Assert.Equal(new TestImage(512, 256), free);
		var small = new TestImage(640, 480);
		Assert.Null(Check(initImage.GetActiveConstraints(false), small, out var same));
		// An image already within limits is returned as the same instance, not a resized copy.
		Assert.Same(small, same);
		// With these arguments, 2000x8 is rejected instead of resized.
		Assert.Equal(ImageOutOfRange, Check(new ConstraintImageSize(8, 1024, false), new TestImage(2000, 8)));
	}

	[Fact]
	public void Humanify_GivesSentenceElseName()
	{
		Assert.Equal("The numeric value is out of the accepted range", OutOfRange.HumanifyConstraintError());
		Assert.Equal("Two image parameters are expected to be of the same size", ImagesMustHaveSameSize.HumanifyConstraintError());
		// An unknown code falls back to its number as text.
		Assert.Equal("99", ((ConstraintError)99).HumanifyConstraintError());
	}
}
