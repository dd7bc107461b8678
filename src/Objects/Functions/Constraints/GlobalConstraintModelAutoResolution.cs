/*
 * Fills in missing width and height from a suffix on the model id: "_768px" gives 768x768 and
 * "_1024x576px" gives 1024x576. Ids without the suffix fall back to 512x512. Existing values are
 * kept, and nothing happens without a model entry.
 */
using System.Text.RegularExpressions;

namespace Elnebex.Lib.Objects.Functions.Constraints;

public record GlobalConstraintModelAutoResolution : ElnebexGlobalConstraint
{
    private static readonly Regex ModelIdRegex = new Regex("_(?<width>[0-9]+)(x(?<height>[0-9]+))?px$", RegexOptions.Compiled);
    public readonly (int Width, int Height) DefaultResolution = (512, 512);

    public static (int Width, int Height)? GetResolutionFromModelId(string modelId)
    {
        var match = ModelIdRegex.Match(modelId);

        if (!match.Success)
            return null;

        // Digits beyond int range make int.Parse throw.
        int w = int.Parse(match.Groups["width"].Value);
        int h = match.Groups["height"].Success ? int.Parse(match.Groups["height"].Value) : w;

        return (w, h);
    }

    public override ConstraintError? Check(ElnebexValueMap input)
    {
        // try to get model
        if (input.TryGetStringOrEnum("model", out string? modelId) && modelId != null)
        {
            var res = GetResolutionFromModelId(modelId);
            res ??= DefaultResolution;

            if (!input.ContainsKey("width"))
                input["width"] = ElnebexValue.Integer(res.Value.Width);

            if (!input.ContainsKey("height"))
                input["height"] = ElnebexValue.Integer(res.Value.Height);
        }

        return null;
    }
}
