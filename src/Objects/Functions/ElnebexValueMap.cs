/*
 * Dictionary of input values keyed by id, with readers that pull typed results out of it. The Try
 * and GetAs readers report absence through false or null, while GetImage and GetNumeric throw
 * KeyNotFoundException, which the pricing classes catch to return null. Some readers check the
 * Type tag, and others check only the boxed runtime type.
 */
using Elnebex.Lib.Interfaces;
using Elnebex.Lib.Meta;

namespace Elnebex.Lib.Objects.Functions;

public class ElnebexValueMap : Dictionary<string, ElnebexValue>
{
    public Dictionary<string, object?> ToBareValues()
    {
        var ret = new Dictionary<string, object?>();

        foreach (var (k, v) in this)
        {
            ret[k] = v.Value;
        }

        return ret;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key, a non-Image tag or a null value alike. The
    /// cast expects an IElnebexImage, so byte[] image values are read through GetAsBytes.
    /// </summary>
    public IElnebexImage GetImage(string key)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval)
            && dval.Type == ElnebexType.Image
            && dval.Value != null)
            return (IElnebexImage)dval.Value;

        throw new KeyNotFoundException($"Key '{key}' not found or not an image");
    }

    /// <summary>
    /// Ignores the Type tag and converts any boxed integer type to long; a double or string value
    /// raises InvalidOperationException.
    /// </summary>
    public long GetNumeric(string key)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval))
        {
            return MapObjectToNumeric(dval.Value);
        }

        throw new KeyNotFoundException($"Key '{key}' not found");
    }

    /// <summary>
    /// Returns true whenever the key exists, and a non-integer value still throws
    /// InvalidOperationException instead of returning false.
    /// </summary>
    public bool TryGetNumeric(string key, out long value)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval))
        {
            value = MapObjectToNumeric(dval.Value);
            return true;
        }

        value = 0;
        return false;
    }

    /// <summary>
    /// Each arm matches only the exact boxed type, so a boxed int 5 becomes 5L while a boxed double
    /// 5.0 reaches the throwing arm.
    /// </summary>
    private static long MapObjectToNumeric(object? actual)
    {
        return actual switch
        {
            int i => i,
            uint ui => ui,
            long l => l,
            ulong ul => (long)ul,
            short s => s,
            ushort us => us,
            byte b => b,
            sbyte sb => sb,
            _ => throw new InvalidOperationException("not a numeric type")
        };
    }

    /// <summary>
    /// Accepts the three text tags; if the stored object is not a string, it still returns true
    /// with a null value.
    /// </summary>
    public bool TryGetStringOrEnum(string key, out string? value)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval))
        {
            if (dval.Type == ElnebexType.String || dval.Type == ElnebexType.Enum
                                              || dval.Type == ElnebexType.StringMultiline)
            {
                value = dval.Value as string;
                return true;
            }
        }

        value = null;
        return false;
    }

    public bool TryGetEnum(string key, out string? value)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval) && dval.Type == ElnebexType.Enum)
        {
            value = dval.Value as string;
            return true;
        }

        value = null;
        return false;
    }

    /// <summary>
    /// Unboxes directly to long, which holds for values made by ElnebexValue.Integer; a null Value
    /// here throws NullReferenceException.
    /// </summary>
    public bool TryGetInteger(string key, out long value)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval) && dval.Type == ElnebexType.Integer)
        {
            value = (long)dval.Value!;
            return true;
        }

        value = 0;
        return false;
    }

    #region Helper functions

    /// <summary>
    /// Tests only the boxed runtime type and ignores the tag; a null Value fails the test and
    /// returns false with the default.
    /// </summary>
    public bool TryGetAs<TRuntime>(string key, out TRuntime value)
    {
        if (this.TryGetValue(key, out ElnebexValue? dval) && dval.Value is TRuntime runtime)
        {
            value = runtime;
            return true;
        }

        value = default;
        return false;
    }

    public string? GetAsString(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is string x)
            {
                return x;
            }
        }

        return null;
    }

    public bool TryGetString(string id, out string? value)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is string x)
            {
                value = x;
                return true;
            }
        }

        value = null;
        return false;
    }

    /// <summary>
    /// Only an exact boxed long matches, so Seed values are returned too, and a boxed int gives
    /// null.
    /// </summary>
    public long? GetAsInteger(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is long x)
            {
                return x;
            }
        }

        return null;
    }

    /// <summary>
    /// A boxed float is widened to double, and integers give null.
    /// </summary>
    public double? GetAsFloat(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is double x)
            {
                return x;
            }

            if (val.Value is float x2)
            {
                return x2;
            }
        }

        return null;
    }

    public byte[]? GetAsBytes(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is byte[] x)
            {
                return x;
            }
        }

        return null;
    }

    public bool? GetAsBoolean(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is bool x)
            {
                return x;
            }
        }

        return null;
    }

    /// <summary>
    /// False for a missing key, a non-string value, or text that is empty or only whitespace.
    /// </summary>
    public bool IsStringNotNullOrWhitespace(string id)
    {
        if (this.TryGetValue(id, out ElnebexValue? val))
        {
            if (val.Value is string x)
            {
                return !string.IsNullOrWhiteSpace(x);
            }
        }

        return false;
    }

    #endregion
}
