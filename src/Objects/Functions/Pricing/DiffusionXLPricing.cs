/*
 * Two step-based price schemes share the diffusion_xl id: a linear one with a multiplier and an
 * optional background-removal addon, and a quadratic one. Both raise steps to a minimum, default a
 * missing count to one and return the total as a negative amount.
 */
namespace Elnebex.Lib.Objects.Functions.Pricing;

public class DiffusionXLReplicatePricing : IPricing
{
    public string Id => "diffusion_xl";

    public int MinimumSteps = 10;

    public decimal Multiplier = 1m;

    public decimal? GetPrice(ElnebexValueMap input)
    {
        var steps = input.GetAsInteger("steps") ?? 1;
        var count = input.GetAsInteger("count") ?? 1;

        steps = Math.Max(steps, MinimumSteps);

        // Example: 30 steps gives 0.0008 + 0.00456 = 0.00536, which is rounded to 0.0054 before
        // the addon is added.
        var cost = 0.0008m + (steps * 0.000152m);
        cost *= Multiplier;
        cost = Math.Round(cost, 4, MidpointRounding.AwayFromZero); // Looks nice for the final result.
        cost += CostUtils.ComputeBackgroundRemovalAddon(input);

        return count * -cost;
    }

    public static readonly IPricing Default = new DiffusionXLReplicatePricing();
}

public class DiffusionXLPricing : IPricing
{
    public string Id => "diffusion_xl";

    public decimal CostConstant = 0.0118m;
    public decimal CostLinear = 0.0001260062m;
    public decimal CostExponential = 0.000000644m;

    public int MinimumSteps = 10;

    public decimal? GetPrice(ElnebexValueMap input)
    {
        var steps = input.GetAsInteger("steps") ?? 1;
        var count = input.GetAsInteger("count") ?? 1;

        steps = Math.Max(steps, MinimumSteps);

        // Example: 30 steps gives 0.0118 + 0.00378 + 0.00058 ≈ 0.01616, and rounding to four
        // places yields 0.0162.
        decimal cost = CostConstant + (CostLinear * steps) + (CostExponential * steps * steps);
        cost = Math.Round(cost * 10000) / 10000;
        return count * -(cost);
    }
}
