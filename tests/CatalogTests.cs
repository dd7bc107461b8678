/*
 * Checks the built-in catalog's tables: function ids and aliases, per-tier defaults, the diffusion
 * model list and which models each function offers in each tier. One catalog is built once and
 * handed out through Catalog and Input, which ParameterTests and RequestTests also pull in by
 * static import.
 */
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects;
using Elnebex.Lib.Objects.Functions;
using Elnebex.Lib.Objects.Functions.Constraints;

namespace Elnebex.Lib.Tests;

public class CatalogTests
{
	/// <summary>
	/// Static and built once per run, so every test class reading it shares one instance.
	/// </summary>
	internal static readonly ElnebexCatalog Catalog = ElnebexCatalog.InstantiateBuiltinCatalog();

	/// <summary>
	/// Single throws if the input id is absent or appears twice, so a mistyped id fails the test
	/// with an exception.
	/// </summary>
	internal static ElnebexParameter Input(string function, string id) =>
		Catalog.Functions[function].Inputs.Single(i => i.Id == id);

	[Fact]
	public void Catalog_FindsFunctionsByIdAndAlias()
	{
		// Exactly ten functions are expected; adding or removing one changes this count.
		Assert.Equal(10, Catalog.Functions.Count);
		Assert.Equal("text2image", Catalog.Aliases["txt2img"]);
		Assert.Equal("image2image", Catalog.Aliases["img2img"]);
		Assert.Equal("upscale", Catalog.Aliases["upscale"]);
		// controlnet's steps default differs by tier: 20 for paid, 14 for free.
		Assert.Equal("20", Input("controlnet", "steps").GetActiveDefault(false));
		Assert.Equal("14", Input("controlnet", "steps").GetActiveDefault(true));
		// The override stays local to controlnet.
		Assert.Equal("30", Input("text2image", "steps").Default);
	}

	[Fact]
	public void DiffusionModels_AreReadFromTheEmbeddedTable()
	{
		var models = Catalog.DiffusionModels;
		Assert.Equal("RealDream 12 (photography, realistic)", models["realdream_12"].Name);
		Assert.Equal("Openjourney 4", models["openjourney_4"].Name);
		Assert.Equal("Analog Diffusion", models["analog_diffusion"].Name);
		// This model is expected to have no category, so the property stays null.
		Assert.Null(models["analog_diffusion"].Category);
		Assert.Equal("Photorealistic people, places and objects", models["realdream_12"].Description);
		// CivitID holds a list of strings, compared here as a one-element collection.
		Assert.Equal(["1001"], models["dreamshaper_8_inpaint"].CivitID);
		Assert.False(models["deliberate_2"].Free);
		Assert.True(models["realdream_12"].Free);
		Assert.DoesNotContain("eerie_orange_mix", models.Keys);
		Assert.Equal("author_delta", models["deliberate_2"].GetAuthor());
		Assert.Equal("realdream", models["realdream_12"].GetAuthor());
	}

	[Theory]
	[InlineData("text2image", false, "realdream_12 deliberate_2 anything_5_0 openjourney_4 analog_diffusion stable_diffusion_2_1_768px")]
	[InlineData("image2image", true, "realdream_12 anything_5_0 openjourney_4 analog_diffusion stable_diffusion_2_1_768px")]
	[InlineData("controlnet", false, "realdream_12 deliberate_2 anything_5_0 openjourney_4 analog_diffusion")]
	[InlineData("controlnet", true, "realdream_12 anything_5_0 openjourney_4 analog_diffusion")]
	[InlineData("inpainting", true, "dreamshaper_8_inpaint")]
	[InlineData("text2image_sdxl", false, "juggernautxl_1024px")]
	[InlineData("text2image_sdxl_lightning", true, "juggernautxl_9_lightning_1024px")]
	public void ModelChoices_DependOnFunctionAndTier(string function, bool free, string expected)
	{
		// The free tier drops deliberate_2, which is the model whose Free flag is false above;
		// controlnet also lacks stable_diffusion_2_1_768px in both tiers.
		var choices = Input(function, "model").GetActiveConstraints(free).Get<ConstraintEnum>()!.Values;
		// Both sides are ordered so only the set of models matters, not the order the constraint
		// lists them in.
		Assert.Equal(expected.Split(' ').Order(), choices.Order());
	}
}
