/*
 * Pairs a type tag with a boxed value, and the factory methods fix which runtime type goes with
 * each tag; ElnebexValueMap's typed readers depend on that pairing.
 */
using Elnebex.Lib.Interfaces;
using Elnebex.Lib.Meta;

namespace Elnebex.Lib.Objects.Functions;

public class ElnebexValue
{
    public ElnebexType Type { get; set; }
    public object? Value { get; set; }

    /// <summary>
    /// Leaves Type at its default and Value null.
    /// </summary>
    public ElnebexValue()
    {
    }


    private ElnebexValue(ElnebexType type, object? value)
    {
        Type = type;
        Value = value;
    }


    public static ElnebexValue Bool(bool value) => new(ElnebexType.Bool, value);
    public static ElnebexValue Float(double value) => new(ElnebexType.Float, value);
    /// <summary>
    /// Integer and Seed both box a long, and Image may hold an IElnebexImage or a byte[], so
    /// readers that test only the runtime type cannot tell these apart.
    /// </summary>
    public static ElnebexValue Integer(long value) => new(ElnebexType.Integer, value);
    public static ElnebexValue String(string value) => new(ElnebexType.String, value);
    public static ElnebexValue Enum(string value) => new(ElnebexType.Enum, value);
    public static ElnebexValue Image(IElnebexImage value) => new(ElnebexType.Image, value);
    public static ElnebexValue Image(byte[] value) => new(ElnebexType.Image, value);
    public static ElnebexValue StringMultiline(string value) => new(ElnebexType.StringMultiline, value);
    public static ElnebexValue Seed(long value) => new(ElnebexType.Seed, value);
}
