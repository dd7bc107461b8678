/*
 * Pairs a function id with named string inputs and an output string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Elnebex.Lib.Meta;

public class ElnebexExample
{
    [AllowNull] public string FunctionId;
    [AllowNull] public Dictionary<string, string> Inputs;
    [AllowNull] public string Output;
}
