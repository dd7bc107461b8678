/*
 * Describes one output slot: its id, value type and advanced flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Elnebex.Lib.Meta;

public class ElnebexOutput
{
    [AllowNull] public string Id;
    public ElnebexType Type;
    public bool IsAdvanced;
}
