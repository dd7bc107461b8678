/*
 * Runs whole requests through the function-level constraints and pricing of the shared catalog.
 * CheckAll applies the active function constraints in order to one mutable map and stops at the
 * first error, so constraints after it never run; entries rewritten by earlier ones stay
 * rewritten. Price asks the function's pricing for a decimal, or null when a needed value is
 * missing. Charges come out as negative numbers.
 */
using Elnebex.Lib.Objects.Functions;
using Elnebex.Lib.Objects.Functions.Constraints;
using Elnebex.Lib.Objects.Functions.Pricing;
using static Elnebex.Lib.Objects.Functions.Constraints.ConstraintError;
using static Elnebex.Lib.Tests.CatalogTests;

namespace Elnebex.Lib.Tests;

public class RequestTests
{
	static ElnebexValueMap Map(params (string Key, ElnebexValue Value)[] values)
	{
		var map = new ElnebexValueMap();
		foreach (var (key, value) in values) map[key] = value;
		return map;
	}

	static ConstraintError? CheckAll(string function, bool free, ElnebexValueMap map) =>
		Catalog.Functions[function].GetActiveConstraints(free).Select(c => c.Check(map)).FirstOrDefault(e => e != null);

	static decimal? Price(string function, ElnebexValueMap map) => Catalog.Functions[function].Pricing.GetPrice(map);

	[Theory]
	[InlineData("juggernautxl_1024px", 1024, 1024)]
	[InlineData("sample_768x512px", 768, 512)]
	[InlineData("stable_diffusion_2_1_768px", 768, 768)]
	[InlineData("realdream_12", 512, 512)]
	public void AutoResolution_ComesFromModelId(string model, long width, long height)
	{
		// Each case expects the size from the model id: "_1024px" gives 1024x1024, "768x512px"
		// gives 768x512, and an id without a size gives 512x512.
		var map = Map(("model", ElnebexValue.Enum(model)));
		Assert.Null(CheckAll("text2image", false, map));
		Assert.Equal(width, map.GetNumeric("width"));
		Assert.Equal(height, map.GetNumeric("height"));
	}

	[Fact]
	public void AutoResolution_KeepsGivenSizeAndNeedsModel()
	{
		var map = Map(("model", ElnebexValue.Enum("juggernautxl_1024px")), ("width", ElnebexValue.Integer(640)));
		// A given width of 640 is kept and only the missing height is filled from the model.
		CheckAll("text2image", false, map);
		Assert.Equal(640, map.GetNumeric("width"));
		Assert.Equal(1024, map.GetNumeric("height"));
		var noModel = Map();
		// Without a model nothing is added to the map.
		CheckAll("text2image", false, noModel);
		Assert.Empty(noModel);
		var nullModel = Map(("model", new ElnebexValue { Type = Meta.ElnebexType.Enum }));
		// A model entry with a null payload gives no error.
		Assert.Null(CheckAll("text2image", false, nullModel));
	}

	[Fact]
	public void MaxPixels_AutoFixesOrRejects()
	{
		var free = Map(("width", ElnebexValue.Integer(2048)), ("height", ElnebexValue.Integer(1024)));
		Assert.Null(CheckAll("text2image", true, free));
		// In the free tier 2048x1024 is shrunk to 735x368 instead of being rejected.
		Assert.Equal(735, free.GetNumeric("width"));
		Assert.Equal(368, free.GetNumeric("height"));

		var sdxl = Map(("width", ElnebexValue.Integer(2048)), ("height", ElnebexValue.Integer(1024)));
		// The SDXL function rejects the same size and leaves the width untouched.
		Assert.Equal(RequestedImageSizeOutOfRange, CheckAll("text2image_sdxl", false, sdxl));
		Assert.Equal(2048, sdxl.GetNumeric("width"));
		Assert.Null(CheckAll("text2image_sdxl", false, Map(("width", ElnebexValue.Integer(1024)), ("height", ElnebexValue.Integer(1024)))));
	}

	[Fact]
	public void ImagesSameSize_ComparesOnlyTwoPresentImages()
	{
		var image = ElnebexValue.Image(new TestImage(512, 512));
		Assert.Null(CheckAll("inpainting", true, Map(("init_image", image), ("mask_image", ElnebexValue.Image(new TestImage(512, 512))))));
		Assert.Equal(ImagesMustHaveSameSize, CheckAll("inpainting", true, Map(("init_image", image), ("mask_image", ElnebexValue.Image(new TestImage(512, 256))))));
		// With only one of the two images present there is nothing to compare, so no error.
		Assert.Null(CheckAll("inpainting", true, Map(("init_image", image))));
	}

	[Fact]
	public void DiffusionPricing_AddsLoraUpscaleAndCount()
	{
		var map = Map(("width", ElnebexValue.Integer(512)), ("height", ElnebexValue.Integer(512)), ("steps", ElnebexValue.Integer(30)));
		// 512x512 at 30 steps costs 0.0019, and controlnet charges twice that.
		Assert.Equal(-0.0019m, Price("text2image", map));
		Assert.Equal(-0.0038m, Price("controlnet", map));
		map["lora1"] = ElnebexValue.String("abc");
		map["lora2"] = ElnebexValue.String(" ");
		map["upscale"] = ElnebexValue.Integer(2);
		map["count"] = ElnebexValue.Integer(2);
		// The blank lora2 is expected to add nothing, and the whole sum is doubled for count 2.
		Assert.Equal(2 * -(0.0019m + 0.0012m + 0.0012m), Price("text2image", map));
		map.Remove("steps");
		// Without steps the price cannot be computed and is null.
		Assert.Null(Price("text2image", map));
	}

	[Fact]
	public void InitImagePricing_UsesImageSize()
	{
		var map = Map(("init_image", ElnebexValue.Image(new TestImage(1024, 512))), ("steps", ElnebexValue.Integer(30)), ("upscale", ElnebexValue.Integer(1)));
		// image2image takes its pixel count from init_image, so no width or height entries are
		// needed.
		Assert.Equal(-0.0073m, Price("image2image", map));
		map.Remove("upscale");
		// upscale is required here; without it the price is null.
		Assert.Null(Price("image2image", map));
		Assert.Null(Price("inpainting", Map(("steps", ElnebexValue.Integer(30)), ("upscale", ElnebexValue.Integer(1)))));
	}

	[Fact]
	public void XLPricing_MultipliesRoundsAndAddsBackground()
	{
		var map = Map(("steps", ElnebexValue.Integer(30)));
		Assert.Equal(-0.0075m, Price("text2image_sdxl", map));
		map["transparent_background"] = ElnebexValue.Bool(true);
		map["count"] = ElnebexValue.Integer(2);
		Assert.Equal(-0.0170m, Price("text2image_sdxl", map));
		Assert.Equal(-0.0032m, Price("text2image_sdxl_lightning", Map(("steps", ElnebexValue.Integer(5)))));

		Assert.Equal(-0.0131m, new DiffusionXLPricing().GetPrice(Map(("steps", ElnebexValue.Integer(10)))));
		// -0.0393 is three times the 10-step price of -0.0131, so at count 3 two steps cost the
		// same per image as ten.
		Assert.Equal(-0.0393m, new DiffusionXLPricing().GetPrice(Map(("steps", ElnebexValue.Integer(2)), ("count", ElnebexValue.Integer(3)))));
	}

	[Fact]
	public void UpscaleAndStaticPricing()
	{
		var image = ElnebexValue.Image(new TestImage(512, 512));
		Assert.Equal(-0.0012m, Price("upscale", Map(("image", image))));
		// An upscale factor of 1 costs nothing, while leaving upscale out costs 0.0012.
		Assert.Equal(0m, Price("upscale", Map(("image", image), ("upscale", ElnebexValue.Integer(1)))));
		Assert.Null(Price("upscale", Map()));
		Assert.Equal(-0.001m, Price("remove-background", Map()));
		Assert.Equal(-0.5m, new StaticPricing(0.5m).GetPrice(Map()));
		// StaticPricing gives -0.5 whether it was built from 0.5 or -0.5, so its result is always
		// a charge.
		Assert.Equal(-0.5m, new StaticPricing(-0.5m).GetPrice(Map()));
	}
}
