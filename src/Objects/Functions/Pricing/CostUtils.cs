/*
 * Price parts in US dollars. Diffusion and upscale costs are counted in whole credits, at least
 * one, and then converted at 0.0001 dollars per credit; flat addons cover LoRAs and background
 * removal.
 */
namespace Elnebex.Lib.Objects.Functions.Pricing;

public static class CostUtils
{
    private const decimal Credit2Usd = 0.0001m;

    public const decimal LoraAddon = 0.0012m;

    public const decimal BackgroundRemoveAddon = 0.001m;

    /// <summary>
    /// Counts only non-blank names, so two LoRAs and one null give 2 × 0.0012 = 0.0024.
    /// </summary>
    public static decimal ComputeLoraAddon(params string?[] loras)
    {
        var count = 0;
        foreach (var x in loras)
        {
            if (!string.IsNullOrWhiteSpace(x)) count++;
        }

        return count * LoraAddon;
    }

    public static decimal ComputeBackgroundRemovalAddon(ElnebexValueMap inputs)
    {
        if (inputs.GetAsBoolean("transparent_background") == true)
        {
            return BackgroundRemoveAddon;
        }

        return decimal.Zero;
    }

    /// <summary>
    /// Sizes round down to multiples of 8, steps below 10 count as 10, and smaller areas count as
    /// 512×512. For example, 512×512 at 20 steps gives (262144 × 6.849e-6 − 1.133) × 20 ≈ 13.25,
    /// truncated to 13 credits, which is 0.0013.
    /// </summary>
    public static decimal ComputeDiffusionCost(long width, long height, long steps)
    {
        width = (width / 8) * 8;
        height = (height / 8) * 8;
        steps = Math.Max(steps, 10);

        var pixels = Math.Max(width * height, 512 * 512);
        var credits = (pixels * 6.849e-6 - 1.133) * steps;
        return Math.Max((long)credits, 1) * Credit2Usd;
    }

    public static decimal ComputeDiffusionUpscaleCost(long width, long height, long steps, long upscale,
        decimal scaleDiffusion) =>
        ComputeDiffusionCost(width, height, steps) * scaleDiffusion + ComputeUpscaleCost(width, height, upscale);

    /// <summary>
    /// The factor only gates the charge, and the input area sets the cost: 512×512 gives 12.9
    /// credits, truncated to 12, which is 0.0012.
    /// </summary>
    public static decimal ComputeUpscaleCost(long w, long h, long upscale)
    {
        if (upscale <= 1) return decimal.Zero;

        var pixels = Math.Max(w * h, 320 * 320);

        var credits = pixels * 4.9278e-5;
        return Math.Max((long)credits, 1) * Credit2Usd;
    }
}
