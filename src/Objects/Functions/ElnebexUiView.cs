/*
 * Groups a function's inputs into main and advanced lists under a title and description.
 */
using Elnebex.Lib.Meta;

namespace Elnebex.Lib.Objects.Functions;

public class ElnebexUiView
{
    public string Title { get; set; }
    public string Description { get; set; }

    public string FunctionId { get; set; }

    public ElnebexUiInput[] InputsMain { get; set; }
    public ElnebexUiInput[] InputsAdvanced { get; set; }

    /// <summary>
    /// Lazily yields the main inputs first, then the advanced ones, and both arrays must be set.
    /// </summary>
    public IEnumerable<ElnebexUiInput> AllInputs() => InputsMain.Concat(InputsAdvanced);

    public ElnebexFunction? Function { get; set; }
}
