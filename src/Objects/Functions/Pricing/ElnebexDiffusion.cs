/*
 * IPricing implementations for diffusion, image-to-image diffusion, flat work and upscale-only
 * work; each returns a negative price, or null when a required input is missing. The diffusion
 * variants combine CostUtils' scaled diffusion cost, upscale cost and per-LoRA addon, and then
 * multiply by the requested count.
 */
namespace Elnebex.Lib.Objects.Functions.Pricing;

public class DiffusionPricing(decimal scaleDiffusion = 1m) : IPricing
{
    public string Id => "diffusion";

    // Diffusion calls are multiplied by this value.
    public decimal ScaleDiffusion { get; set; } = scaleDiffusion;

    public decimal? GetPrice(ElnebexValueMap input)
    {
        try
        {
            var count = input.GetAsInteger("count") ?? 1;
            // Width, height and steps are required: a missing key throws KeyNotFoundException,
            // which the catch below turns into null, while a non-integer value throws
            // InvalidOperationException, which is not caught.
            var width = input.GetNumeric("width");
            var height = input.GetNumeric("height");
            var steps = input.GetNumeric("steps");
            var upscale = input.GetAsInteger("upscale") ?? 1;
            var cost = -CostUtils.ComputeDiffusionUpscaleCost(width, height, steps,
                upscale, ScaleDiffusion);

            cost -= CostUtils.ComputeLoraAddon(input.GetAsString("lora1"), input.GetAsString("lora2"));
            // Example: 512×512 at 20 steps, with no upscale, scale 1 and one LoRA, gives −0.0013 −
            // 0.0012 = −0.0025, which doubles to −0.0050 for count 2.
            return count * cost;
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }
}

public class DiffusionInitImagePricing(decimal scaleDiffusion = 1m) : IPricing
{
    public string Id => "diffusion_init";

    // Diffusion calls are multiplied by this value.
    public decimal ScaleDiffusion = scaleDiffusion;

    public decimal? GetPrice(ElnebexValueMap input)
    {
        try
        {
            var count = input.GetAsInteger("count") ?? 1;
            var img = input.GetImage("init_image");
            // Here upscale is required, and the size comes from the init image rather than from
            // width and height inputs.
            var cost = -CostUtils.ComputeDiffusionUpscaleCost(img.Width, img.Height, input.GetNumeric("steps"),
                input.GetNumeric("upscale"), ScaleDiffusion);
            cost -= CostUtils.ComputeLoraAddon(input.GetAsString("lora1"), input.GetAsString("lora2"));
            return count * cost;
        }
        catch (NullReferenceException)
        {
            return null;
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }
}

public class StaticPricing(decimal cost) : IPricing
{
    public string Id => "static";
    public decimal Cost { get; } = cost;

    public decimal? GetPrice(ElnebexValueMap input)
    {
        // The input is ignored, as is the sign of the constructor argument: 0.01 and −0.01 both
        // price at −0.01.
        return -Math.Abs(Cost);
    }
}

public class UpscalePricing : IPricing
{
    public string Id => "upscale";

    public decimal? GetPrice(ElnebexValueMap input)
    {
        try
        {
            var image = input.GetImage("image");
            // A missing upscale key defaults to 2, so the image is still charged, while a value of
            // 1 or less prices at zero.
            var upscale = input.ContainsKey("upscale")
                ? input.GetNumeric("upscale")
                : 2;
            return -CostUtils.ComputeUpscaleCost(image.Width, image.Height, upscale);
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }
}
