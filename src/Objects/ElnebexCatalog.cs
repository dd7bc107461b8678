/*
 * Assembles the built-in catalog of image-generation functions and their input parameters.
 * Creating a catalog reads model metadata from an embedded CSV resource; InstantiateBuiltinCatalog
 * then filters those models into per-family choice lists. It defines a base set of parameters once
 * and derives per-function variants through `with` copies. Each function is registered through
 * Add, which fills both the Functions and Aliases dictionaries. Static helpers build the LoRA
 * parameter pairs, widen width and height for XL, and replace a default inside one
 * already-registered function. Static sample prompts and seeds sit alongside the catalog.
 */
using System.Reflection;
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects.Functions;
using static Elnebex.Lib.Meta.ElnebexVisibility;
using static Elnebex.Lib.Objects.Functions.Constraints.C;
using static Elnebex.Lib.Objects.Functions.CompatExt;
using Elnebex.Lib.Objects.Functions.Constraints;
using Elnebex.Lib.Objects.Functions.Pricing;
using Elnebex.Utils;

namespace Elnebex.Lib.Objects;
using static Elnebex.Lib.Meta.ElnebexType;

public class ElnebexCatalog
{
	/// <summary>
	/// Keyed by each function's Id. Add overwrites an existing entry with the same Id instead of
	/// throwing.
	/// </summary>
	public Dictionary<string, ElnebexFunction> Functions = new Dictionary<string, ElnebexFunction>();
	/// <summary>
	/// Maps every Id and every alias to the function's Id, so a lookup can go through Aliases first
	/// and then Functions. If an alias repeats, the function registered last wins.
	/// </summary>
	public Dictionary<string, string> Aliases = new();

	/// <summary>
	/// Runs once per catalog instance, so each `new ElnebexCatalog()` reads the embedded resource
	/// again. Names are rewritten by AddCategoriesInModelTitle before the one excluded Id is
	/// filtered out. ToDictionary throws if two remaining rows share an Id.
	/// </summary>
	public Dictionary<string, ModelMetadata> DiffusionModels =
		MiniCsv.Read<ModelMetadata>(Assembly.GetExecutingAssembly().LoadStreamReaderFromResource("data.diffusion_models.csv"), ',', '"', '\\').Select(AddCategoriesInModelTitle).Where(i=>i.Id!="eerie_orange_mix").ToDictionary(x => x.Id);


	/// <summary>
	/// Used by CreateAllLoraParameters as the number of LoRA slots, so raising it adds more
	/// lora/strength pairs to every function that spreads pLora_array.
	/// </summary>
	public const int MaxLoraCount = 2;
	/// <summary>
	/// Within this class it only appears in the LoRA parameter's description text; nothing shown
	/// here enforces it.
	/// </summary>
	public const int MaxLoraMB = 160;
	
	public long FreeMaxCost = 32;

	/// <summary>
	/// Keyed by a display label, with each entry holding one or more prompt strings. The "xl" text
	/// is the same string used as the default prompt of text2image_sdxl_lightning.
	/// </summary>
	public static IReadOnlyDictionary<string, string[]> SamplePrompts = new Dictionary<string, string[]>()
	{
		["Astronaut on horse"] =
		[
			"an astronaut riding a horse, digital art, epic lighting, highly-detailed masterpiece trending HQ",
		],
		["xl"] = ["high-quality beautiful portrait, detailed face, sparks, photography, epic, cinematic",],
		["Anime character"] =
		[
			"1girl, aqua eyes, baseball cap, blonde hair, closed mouth, green background, hat, looking at viewer, shirt, short hair, simple background, solo, upper body, yellow shirt",
			"1boy, aqua eyes, baseball cap, blonde hair, closed mouth, green background, hat, looking at viewer, shirt, short hair, simple background, solo, upper body, yellow shirt",
		],
		["Poolrooms"] =
		[
			"photo of a vast interior space of irregular rooms and corridors, bizarre architecture. ceramic white tiles on all the walls. the floor is flooded with one meter deep water. eerie, volumetric lighting",
		],
		["Backrooms"] = ["Backrooms, old moist carpet, mono-yellow, fluorescent lights, randomly segmented rooms",],
		["misc"] = ["Egyptian king and Persian king playing poker in casino",],
	};

	public static IReadOnlyList<int> SampleSeeds = new[] { 42, 1337, 421337 };

	/// <summary>
	/// Appends the categories to the display name and mutates the record in place. Example: Name
	/// "Foo" with Category ["anime", "sd1"] becomes "Foo (anime, sd1)". Null or empty categories
	/// leave the name unchanged. So does a list whose first entry is "other", even when more
	/// entries follow.
	/// </summary>
	private static ModelMetadata AddCategoriesInModelTitle(ModelMetadata meta)
	{
		if (meta.Category == null || meta.Category.Length == 0 || meta.Category.FirstOrDefault() == "other")
			return meta;
		var cat = string.Join(", ", meta.Category);
		meta.Name = meta.Name + " (" + cat + ")";
		return meta;
	}

	/// <summary>
	/// Returns the same function so a call can be wrapped, as ChangeDefaultTo does for controlnet.
	/// The Id is also registered as an alias of itself, so Aliases alone can resolve canonical Ids.
	/// </summary>
	public ElnebexFunction Add(ElnebexFunction f)
	{
		Functions[f.Id] = f;
		Aliases[f.Id] = f.Id;

		foreach (var alias in f.IdAliases)
		{
			Aliases[alias] = f.Id;
		}

		return f;
	}

	/// <summary>
	/// Builds a fresh catalog on every call, including a new CSV read. The order of res.Add calls
	/// sets the insertion order of Functions. Parameters declared here are shared by reference
	/// across several functions, so per-function changes must go through `with` copies, never
	/// through mutation.
	/// </summary>
	public static ElnebexCatalog InstantiateBuiltinCatalog()
	{
		var res = new ElnebexCatalog();

		// Of the two bounds passed last, the second is the narrower one: a count of 1..4 versus
		// 1..1.
		var pCount = ElnebexParameter.Create("count", Integer, "1", null, AllExceptFree, true,
			false, "Number of images to generate",  null, BoundsInt(1, 4), BoundsInt(1, 1));
		var pGuidance = ElnebexParameter.Create("guidance", Float, "7", null, All, false,
			true, "Adjusts how much the AI tries to fit the prompt (higher = stricter, lower = more freedom). The sweet spot is between 6-10, extreme values may produce more artifacts.", null, BoundsFloat(-20, 20));
		var pImageGuidance = ElnebexParameter.Create("image_guidance", Float, "1.3", null, All, false,
			true, "Adjusts how much the AI tries to retain the content of the original image. Higher values encourages to generate images that are closely linked to the source image, usually at the expense of lower image quality.",null, BoundsFloat(1, 2.5));
		var pSteps = ElnebexParameter.Create("steps", Integer, "30", "16", AllExceptFree, true,
			true, "Number of sampling steps. More steps = more details but also longer computation time.", "More steps may improve quality under some circumstances and refine details, but it will take longer and be more expensive.\nFewer will result in lower quality images but is quicker and cheaper to process.", BoundsInt(10, 150),
			BoundsInt(10, 16));


		var pPrompt = ElnebexParameter.Create("prompt", StringMultiline,
				"an astronaut riding a horse, digital art, epic lighting, highly-detailed masterpiece trending HQ", null,
				All, false, false, "Describe how the final image should look like",  null,
				TextLength(0, 1000), null, true);

		// The default is a single space rather than the long sample prompt. The mask, instruction
		// and inpainting functions start from it.
		var pPromptBlank = pPrompt with
		{
			Default = " "
		};
		var pMaskPrompt = ElnebexParameter.Create("mask_prompt", String,
				"", null, All, false, false, "Describe the object that should be changed",  null, TextLength(0, 255), null, true);
		var pMaskDilation = ElnebexParameter.Create("mask_dilation", Integer,
			"5", null, All, false, true, "Dilate the automated mask by this many pixels",  null,
			BoundsInt(0, 50));

		var pNegativePrompt = ElnebexParameter.Create("negative_prompt", StringMultiline,
			"ugly, tiling, poorly drawn hands, poorly drawn feet, poorly drawn face, out of frame, extra limbs, disfigured, deformed, body out of frame, blurry, bad anatomy, blurred, watermark, grainy, signature, cut off, draft", null,
			All, false, true, "Describe what you DON'T want in the generated image",  null,
			TextLength(0, 1000));
		// The long text says the value is an unsigned 32-bit integer and that a randomly chosen
		// seed is echoed in the `x-input-seed` response header.
		var pSeed = ElnebexParameter.Create("seed", Seed, null, null, All, false, true, "Unique image seed number. If not provided, the image will be random.", "An unsigned 32-bit integer seed used to control the generator randomness.\nReusing the same seed with the same parameters will produce the same image.\nReusing the same seed with slightly different parameters tends to produce variations of the same composition ;\nyou can use this to experiment with the impact of different parameters.\n\nIf you instructed the API to choose a random seed, it can be retrieved from the response header `x-input-seed`",  CompatExt.UInt32)
			.IsRandom();
		var pWidth = ElnebexParameter.Create("width", Integer, null, null, AllExceptFree, true, true, "The image width in pixels.", "Must be divisible by 8 (auto-adjusted to the lowest multiple)",  BoundsInt(320, 1024),
			BoundsInt(320, 768));
		var pHeight = ElnebexParameter.Create("height", Integer, null, null, AllExceptFree, true, true, "The image height in pixels.", "Must be divisible by 8 (auto-adjusted to the lowest multiple)",  BoundsInt(320, 1024),
			BoundsInt(320, 768));
		var pUpscale = ElnebexParameter.Create("upscale", Integer, "1", "1", AllExceptFree, true, true, "Upscale the image by this factor using the Real-ESRGAN model. Currently only a factor of 2 is supported.",  null,
			BoundsInt(1, 2), BoundsInt(1, 1));
		// Returns the list lora1, lora1_strength, lora2, lora2_strength (for MaxLoraCount = 2).
		// Functions spread it with `..`, keeping that order.
		var pLora_array = CreateAllLoraParameters(MaxLoraCount);

		var pFormat = ElnebexParameter.Create("format", Enum, "png", null, Api, false, true, "The encoding format of the generated image.",  null, CompatExt.Enum(new Dictionary<string, string>()
		{
			["png"] = "PNG",
			["jpg"] = "JPEG",
			["webp"] = "WebP",
		}));

		// Kept apart from samplers so that the narrower enum on pSampler excludes these two keys.
		var samplersMini = new Dictionary<string, string>()
		{
			["k_lms"] = "K-LMS",
			["pndm"] = "PNDM",
			
		}; 
		var samplers = new Dictionary<string, string>()
		{
			["dpm"] = "DPM++ 2M",
			["dpmpp_2m_karras"] = "DPM++ 2M Karras",
			["dpm_single"] = "DPM++",
			["euler"] = "Euler",
			["euler_a"] = "Euler Ancestral",
			["ddim"] = "DDIM",
		};
		
		// Puts the main samplers first, then the two extra ones. ToDictionary throws if a key
		// appears in both dictionaries.
		var samplers_all = samplers.Concat(samplersMini).ToDictionary(x=>x.Key, x=>x.Value);
		
		var pSampler = ElnebexParameter.Create("sampler", Enum, "dpmpp_2m_karras", "dpmpp_2m_karras", All, false, true, "Defines the sampling method used to generate the image.", "The best sampler for low step counts tends to be `dpmpp_2m_karras`.", CompatExt.Enum(samplers_all),
			CompatExt.Enum(samplers));
		// Identical to pSampler except for its default. It feeds aiModelSmallSdxl and the XL
		// functions.
		var pSamplerXL = pSampler with
		{
			Default = "euler"
		};


		var pInitImage = ElnebexParameter.Create("init_image", Image, null, null, All, true,
			false, "Upload the original image to be modified.", "Supports PNG/JPEG files, up to a maximum of 1024x1024. Dimensions should be divisible by 8. The image is resized automatically if necessary.",  new ConstraintImageSize(8, 1024), new ConstraintImageSize(8, 512),
			true);

		// Adds TypeFlags.Plus to the created parameter. Strength runs from 0 to 1.
		var pInitStrength = ElnebexParameter.Create("strength", Float, "0.8", null, All, false,
				false, "How strongly the original image should be altered (from subtle to drastic changes)", "From 0.0 to 1.0",  BoundsFloat(0, 1))
			with { Flags = new[] { TypeFlags.Plus } };


		// The seven dictionaries below all come from the same DiffusionModels map. The Free flag
		// splits general models into two disjoint sets, so concatenating a free set with its Plus
		// counterpart cannot produce duplicate keys. The sd1 variants also require Family ==
		// "sd1".
		var models = res.DiffusionModels.Where(i => i.Value.IsGeneralDiffusion() && i.Value.Free)
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsSd1 = res.DiffusionModels
			.Where(i => i.Value.IsGeneralDiffusion() && i.Value.Free && i.Value.Family == "sd1")
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsPlus = res.DiffusionModels
			.Where(i => i.Value.IsGeneralDiffusion() && !i.Value.Free)
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsPlusSd1 = res.DiffusionModels
			.Where(i => i.Value.IsGeneralDiffusion() && !i.Value.Free && i.Value.Family == "sd1")
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsInpainting = res.DiffusionModels
			.Where(i => i.Value.IsInpaintingDiffusion())
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsSdxl = res.DiffusionModels
			.Where(i => i.Value.Family == "sdxl")
			.ToDictionary(i => i.Key, i => i.Value.Name);
		var modelsSdxl_lightning = res.DiffusionModels
			.Where(i => i.Value.Family == "sdxl_lightning")
			.ToDictionary(i => i.Key, i => i.Value.Name);

		// Despite the variable name, this offers the "sdxl" family and is used by text2image_sdxl.
		// The next parameter offers "sdxl_lightning" and is used by the Lightning function.
		var pModelRealDream = ElnebexParameter.Create("model", Enum, "juggernautxl_1024px", null,
			All, false, false, "Select the model to use",  null,
			CompatExt.Enum(modelsSdxl));
		var pModelRealDreamPro = ElnebexParameter.Create("model", Enum, "juggernautxl_9_lightning_1024px", null,
			All, false, false, "Select the model to use",  null,
			CompatExt.Enum(modelsSdxl_lightning));
		// The full enum lists free and non-free general models, while the second enum lists free
		// models only.
		var pModel = ElnebexParameter.Create("model", Enum, "realdream_12", null, All, false,
			false, "The AI used to generate the image.", null,
			CompatExt.Enum(models.Concat(modelsPlus).ToArray()), CompatExt.Enum(models));
		
		// The introduction of additional "Plus" models isn't a change in the number of parameters, but a change in the values of a parameter (its domain). We express that using the `with` keyword
		var pModelPlus = pModel with
		{
			Constraints = CompatExt.Enum(modelsSd1.Concat(modelsPlusSd1).ToArray()),
			FreeConstraints = CompatExt.Enum(modelsSd1)
		};
		// Inpainting models are picked out by IsInpaintingDiffusion, with no Free or family
		// filter. The second constraint is passed as null.
		var pModelInpainting = ElnebexParameter.Create("model", Enum, "dreamshaper_8_inpaint", null, All, false,
			false, "The AI used to generate the image.", null,
			CompatExt.Enum(modelsInpainting), null);
		var pMaskImage = ElnebexParameter.Create("mask_image", Image, null, null, All, false, false,
			null, "A black and white mask that defines the parts of the image to modify.\nShould be the same size as init_image.\n\nWhite pixels = modified ; Black pixels = unchanged",  new ConstraintImageSize(8, 1024), new ConstraintImageSize(8, 512),
			true);
		

		// The two arrays differ only in their sampler: the SDXL variant defaults to "euler"
		// instead of "dpmpp_2m_karras". The inpainting and text-inpainting functions use the SDXL
		// variant.
		var aiModelSmall = new[] { pCount, pNegativePrompt, pGuidance, pSteps, pSampler, pSeed, pUpscale };
		var aiModelSmallSdxl = new[] { pCount, pNegativePrompt, pGuidance, pSteps, pSamplerXL, pSeed, pUpscale };
		
		// The three combined sets pair auto-resolution with a pixel cap. In each text-to-image
		// call, the first set is passed in the position of the wider limits and the second in the
		// narrower one.
		var constraintAutoResolution = Define(new GlobalConstraintModelAutoResolution());
		var constraintAutoResAndCommon = Define(new GlobalConstraintModelAutoResolution(), new GlobalConstraintImageMaxPixels(270336, true));
		var constraintAutoResAndMaxPixelSdxl = Define(new GlobalConstraintModelAutoResolution(), new GlobalConstraintImageMaxPixels(1048576, false));
		var constraintAutoResAndMaxPixel1M = Define(new GlobalConstraintModelAutoResolution(), new GlobalConstraintImageMaxPixels(589824, true));
		
		// Plain text-to-image uses every base parameter: size, prompt, model, the shared small
		// set, both LoRA slots and format.
		res.Add(ElnebexFunction.Create("text2image txt2img", "Text-to-image", "CreativeML Open RAIL-M",
			"Stable Diffusion",
			new DiffusionPricing(1m),
			"Generate an image from a text description",
			"The result is returned as \"image/png\".", constraintAutoResolution,
			constraintAutoResAndCommon,
			[
				pWidth,
				pHeight,
				pPrompt,
				pModel,
				.. aiModelSmall,
				.. pLora_array,
				pFormat
			]));
		
		// Appears only in the two XL functions. The flag passed after the visibility is true here,
		// as it is for count, steps and the images.
		var pTransparentBackground = ElnebexParameter.Create("transparent_background", Bool, "false", null, All, true, false, "Addon to make the background transparent");
		// The steps are pinned to 5 for everyone and hidden from the interface. Guidance is
		// narrowed to 1–2 for everyone, because the inherited FreeConstraints is null.
		res.Add(ElnebexFunction.Create("text2image_sdxl_lightning", "Text-to-image XL Lightning", "CreativeML Open RAIL-M",
			"Stable Diffusion XL Lightning",
			new DiffusionXLReplicatePricing() { Multiplier = 1.4m },
			"Generate high-resolution images from a text description",
			"The result is returned as \"image/png\".", constraintAutoResAndMaxPixelSdxl,
			constraintAutoResAndMaxPixel1M,
			[
				pPrompt with
				{ Default = "high-quality beautiful portrait, detailed face, sparks, photography, epic, cinematic" },
				pModelRealDreamPro,
				pCount,
				AdaptWidthHeightForSdxl(pWidth),
				AdaptWidthHeightForSdxl(pHeight),
				pNegativePrompt with {Default = ""},
				pSteps with
				{
					Default = "5",
					DefaultFree = "5",
					Constraints = C.Define(new ConstraintIntegerRange(5, 5)),
					FreeConstraints = C.Define(new ConstraintIntegerRange(5, 5)),
					Visibility = None
				},
				pGuidance with
				{
					Default = "2",
					Constraints = BoundsFloat(1, 2),
					SimpleDescription = "Adjusts how much the AI tries to fit the prompt (higher = stricter, lower = more freedom)."
				},
				pSamplerXL with
				{
					Default = "auto",
					DefaultFree = "auto",
					Constraints = CompatExt.Enum(samplers_all).WithAlso( "auto", "Auto"),
					FreeConstraints = CompatExt.Enum(samplers).WithAlso( "auto", "Auto"),
				},
				pSeed,
				pTransparentBackground,
				pFormat,
			]));
		
		// The XL function swaps LoRA inputs for the refiner switch. Width and height come through
		// AdaptWidthHeightForSdxl, and the sampler gains an "auto" choice on both constraint sets.
		res.Add(ElnebexFunction.Create("text2image_sdxl", "Text-to-image XL", "CreativeML Open RAIL-M",
			"Stable Diffusion XL",
			new DiffusionXLReplicatePricing() { Multiplier = 1.4m },
			"Generate high-resolution images from a text description",
			"The result is returned as \"image/png\".\n⚠️ LoRA inference is currently not available in XL mode (coming soon though!)", constraintAutoResAndMaxPixelSdxl,
			constraintAutoResAndMaxPixel1M,
			[
				pPrompt with
				{ Default = "an astronaut riding a horse, digital art, epic lighting, highly-detailed" },
				pModelRealDream,
				pCount,
				ParameterRefiner,
				AdaptWidthHeightForSdxl(pWidth),
				AdaptWidthHeightForSdxl(pHeight),
				pNegativePrompt with
				{ Default = "" },
				pGuidance,
				pSteps with
				{
					Default = "30",
					DefaultFree = "20",
					Constraints = C.Define(new ConstraintIntegerRange(10, 150)),
					FreeConstraints = C.Define(new ConstraintIntegerRange(10, 20))
				},
				pSamplerXL with
				{
					Default = "auto",
					DefaultFree = "auto",
					Constraints = CompatExt.Enum(samplers_all).WithAlso( "auto", "Auto"),
					FreeConstraints = CompatExt.Enum(samplers).WithAlso( "auto", "Auto"),
				},
				pSeed,
				pTransparentBackground,
				pFormat,
			]));

		// The paid enum adds body pose on top of these six structure types; the free enum keeps
		// only these.
		var controlModels = new Dictionary<string, string>()
		{
			["canny"] = "Canny Edges",
			["mlsd"] = "Straight Lines",
			["normalbae"] = "Normal Map",
			["lineart"] = "Line Art",
			["scribble"] = "Scribble",
			["depth"] = "Depth Map",
		};
		var controlModelsPlus = new Dictionary<string, string>()
		{
			["openpose_full"] = "Body Pose",
		};

		var pControlModel = ElnebexParameter.Create("control_model", Enum, "canny", null, All, false, false,
			"What type of structure should be extracted from the control image?",  null, CompatExt.Enum(controlModels.Concat(controlModelsPlus).ToArray()),
			CompatExt.Enum(controlModels));
		// Marked with TypeFlags.Plus. The description maps 0..1 to 0%..100%.
		var pControlScale = ElnebexParameter
			.Create("control_scale", Float, "1.0", null, All, false, true,
				"How much should the control image influence the result? 0% = no influence, 100% = full influence.",
				null, BoundsFloat(0, 1)) with { Flags = new[] { TypeFlags.Plus } };

		var pControlPreprocess = ElnebexParameter.Create("control_preprocess", Bool, "true", null, All, false, true,
			 "Should the control image be preprocessed? If disabled, the control image will be used as-is and is assumed to already be in the correct format.");

		

		res.Add(ElnebexFunction.Create("image2image img2img", "Image-to-image", "CreativeML Open RAIL-M",
			"Stable Diffusion",
			new DiffusionInitImagePricing(),
			"Edit an existing image to fit a given text description",
			"",  null, null,
			[
				pPrompt,
				pInitStrength,
				pInitImage,
				pModel,
				.. aiModelSmall,
				.. pLora_array,
				pFormat
			]));

		// Add returns the registered function, so ChangeDefaultTo can then swap in a steps input
		// defaulting to 20 (14 for free). The base pSteps used by other functions keeps 30 and 16.
		// pInitImage is copied with Monetizable false and a guidance-focused description.
		ChangeDefaultTo(res.Add(ElnebexFunction.Create("controlnet", "Controlled Text-to-image", "CreativeML Open RAIL-M",
			"Stable Diffusion / ControlNet",
			new DiffusionPricing(2m),
			"Generate an image from a text description, while matching the structure of a given image",
			"⚠️ This function costs more credits than the base text2image function due to increased compute requirements (see the pricing page for details).",  constraintAutoResolution,
			constraintAutoResAndCommon,
			[
				pWidth,
				pHeight,
				pPrompt,
				pControlModel,
				pControlScale,
				pControlPreprocess,
				pInitImage with
				{
					SimpleDescription = "Upload the image used to guide the generation", Monetizable = false
				},
				pModelPlus,
				.. aiModelSmall,
				.. pLora_array,
				pFormat
			])), "steps", "20", "14");

		// The global constraint checks that init_image and mask_image have matching dimensions. No
		// LoRA parameters are included.
		res.Add(ElnebexFunction.Create("inpainting inpaint", "Inpainting", "CreativeML Open RAIL-M",
			"Stable Diffusion",
			new DiffusionInitImagePricing(),
			"Modify a part of an image (using a mask) to fit a given text description",
			"",  Define(new GlobalConstraintImagesSameSize("init_image", "mask_image")), null,
			[
				pPromptBlank,
				pInitImage,
				pMaskImage,
				pModelInpainting,
				.. aiModelSmallSdxl,
				pFormat
			]));
		// The mask comes from the mask_prompt text instead of an uploaded mask image. No same-size
		// constraint is attached.
		res.Add(ElnebexFunction.Create("text-inpainting", "Inpainting from text", "CreativeML Open RAIL-M",
			"Stable Diffusion",
			new DiffusionInitImagePricing(),
			"Replace part of an image using two texts: the target and its replacement.",
			"",  null, null,
			[
				pMaskPrompt,
				pPromptBlank,
				pInitImage,
				pModelInpainting,
				.. aiModelSmallSdxl,
				pFormat
			]));
		// There is no model parameter. pImageGuidance (1..2.5) is added next to the shared small
		// set.
		res.Add(ElnebexFunction.Create("edit-image", "Edit image with instructions", "CreativeML Open RAIL-M",
			"Instruct-Pix2Pix",
			new DiffusionInitImagePricing(),
			"Edit an image with text instructions",
			"",  null,null,
			[
				pPromptBlank with
				{
					SimpleDescription =
						"Write a short instruction describing how to edit the image. (ex: \"swap X by Y\", \"add X\", \"what would it look like if it were snowing?\")"
				},
				pInitImage,
				pImageGuidance,
				.. aiModelSmall,
				pFormat
			]));

		// Accepts larger images than pInitImage: sizes of 8..2048 versus 8..1024, and 8..768
		// versus 8..512 on the narrower set.
		var pImageUp = ElnebexParameter.Create("image", Image, null, null, All, true,
			false, "The input image",  null, new ConstraintImageSize(8, 2048), new ConstraintImageSize(8, 768), true);

		res.Add(ElnebexFunction.Create("upscale upscaling", "Upscale", null, "Real-ESRGAN",
			new UpscalePricing(),
			"Upscale an image by a factor of 2",
			"This AI attempts to preserve contrasted edges and details as much as possible, producing a sharper image than simple interpolation methods. The result is returned as \"image/png\".",  null,  null,
			[
				pImageUp,
				pFormat
			]));
		// Priced at a fixed 0.001 rather than through a diffusion pricing class. The mode enum
		// uses the same list on both constraint positions.
		res.Add(ElnebexFunction.Create("remove-background", "Remove background", "", "",
			new StaticPricing(0.001m),
			"Remove the background from an image",
			"This AI attempts to remove the background from an image, replacing it with transparency. The result is returned as \"image/png\".", null,  null,
			[
				pImageUp,
				ElnebexParameter.Create("mode", Enum, "transparent", "transparent", All, false, false, "What type of output to return", null, CompatExt.Enum(new Dictionary<string, string>()
				{
					["transparent"] = "Return the original image with transparency",
					["mask"] = "Return a black and white mask",
				}))
			]));

		return res;
	}
	
	/// <summary>
	/// Returns a copy, so the shared pWidth and pHeight stay at 320..1024. The XL sizes get a
	/// default of 1024, identical 512..2048 bounds for both constraint sets, and Monetizable false.
	/// </summary>
	private static ElnebexParameter AdaptWidthHeightForSdxl(ElnebexParameter widthOrHeight)
	{
		return widthOrHeight with
		{
			Default = "1024",
			Monetizable = false,
			FreeConstraints = BoundsInt(512, 2048),
			Constraints = BoundsInt(512, 2048)
		};
	}
	/// <summary>
	/// As a static field initialized with the type, it exists before any call to
	/// InstantiateBuiltinCatalog. Its defaults are "true" and then "false", and a
	/// ConstraintBool(false, true) set is passed in the narrower constraint position.
	/// </summary>
	private static ElnebexParameter ParameterRefiner = ElnebexParameter.Create("refiner", Bool, "true", "false",
		AllExceptFree, false, true, "Enable the refiner model", "The refiner model is a second model that is used to enhance details in the result. ",  null, Define(new ConstraintBool(false, true)), false);

	/// <summary>
	/// A free slot is visible to All, any other slot only to AllExceptFree. The strength is bounded
	/// to -2..2 regardless of the suggested 0..1 range, and the parameter is marked with
	/// TypeFlags.Plus.
	/// </summary>
	static ElnebexParameter CreateParameterLoraAlpha(string id, bool isFree) =>
		ElnebexParameter.Create(id, Float, ".7", null, isFree?All:AllExceptFree, false, true,
				"Specify how strongly the LoRA model should affect the result.",
				"This typically ranges from 0.0 (no effect) to 1.0 (full effect). However, you may go beyond these limits if you want to experiment: from -2.0 to +2.0. Negative values will invert the effect. Values beyond 1.0 will amplify the effect.", [
					new ConstraintFloatRange(-2, 2),
				], null, false)
			with { Flags = new[] { TypeFlags.Plus } };

	static List<ElnebexParameter> CreateAllLoraParameters(int count)
	{
		List<ElnebexParameter> parameters = new List<ElnebexParameter>();
		// Counts from 1, so Ids read lora1, lora2 and so on. Only slot 1 is created as free: with
		// count 2, lora2 and lora2_strength are hidden from free use.
		for (int i = 1; i <= count; i++)
		{
			var free = i == 1;
			parameters.Add(CreateParameterLora("lora" + i, free));
			parameters.Add(CreateParameterLoraAlpha("lora" + i + "_strength", free));
		}

		return parameters;
	}
	
	/// <summary>
	/// Validation rests on ContraintLoraExists. Visibility follows the same free rule as the
	/// strength parameter.
	/// </summary>
	static ElnebexParameter CreateParameterLora(string id, bool isFree) =>
		ElnebexParameter.Create(id, String, null, null, isFree?All:AllExceptFree, true, true,
			$"Specify the LoRA model to use (max {MaxLoraMB}MB). " +
			$"If not specified, no LoRA will be loaded, otherwise must be the SHA256 hash of a model available on CivitAI, the LoRA model will be downloaded and cached on-the-fly.",
			"⚠️ IMPORTANT: only use LoRA models that are compatible with the model you are using.\nExample: if you use a model that belongs to the \"SD1\" family, only use LoRA models that belong to the \"SD1\" family as well. Otherwise the LoRA may have no effect, or produce unexpected results.\n\nYou can use the /info endpoint to get the family of a model.", new []
		{
			new ContraintLoraExists()
		}, null, false);

	/// <summary>
	/// Copies the input with `with` and replaces it in this function's Inputs array only, so other
	/// functions sharing the same parameter keep their defaults. First throws if no input has the
	/// given Id. If several inputs share the Id, all are replaced by the copy of the first.
	/// </summary>
	private static void ChangeDefaultTo(ElnebexFunction function, string inputId, string newDefault, string newDefaultFree)
	{
		var input = function.Inputs.First(i => i.Id == inputId);
		var newInput = input with
		{
			Default = newDefault,
			DefaultFree = newDefaultFree
		};
		function.Inputs = function.Inputs.Select(i => i.Id == inputId ? newInput : i).ToArray();
	}
}
