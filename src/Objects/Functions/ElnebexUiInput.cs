/*
 * Describes one input control of a function's UI: its widget, identity, visibility flags, default
 * values and constraint arrays for the accepted range.
 */
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects.Functions.Constraints;

namespace Elnebex.Lib.Objects.Functions;

public class ElnebexUiInput
{
    public ElnebexUiWidget WidgetKind { get; set; }
    public bool IsMonetizable { get; set; }

    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    public ElnebexVisibility Visibility { get; set; }

    public string? Default { get; set; } // Type == String, String_Multiline, Integer, Float, Bool
    public string? DefaultFree { get; set; } // ^

    public ElnebexParameterConstraint[] Range { get; set; }
    public ElnebexParameterConstraint[] FreeRange { get; set; }

    public ElnebexType Type { get; set; }

    public Dictionary<string, string> Conf { get; set; }

    /// <summary>
    /// True only when WebPaid is set and WebFree is not, so an input carrying both flags yields
    /// false.
    /// </summary>
    public bool IsWebPaidOnly() =>
        Visibility.HasFlag(ElnebexVisibility.WebPaid) && !Visibility.HasFlag(ElnebexVisibility.WebFree);
}
