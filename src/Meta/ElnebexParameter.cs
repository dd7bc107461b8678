/*
 * Describes one function input: its type, visibility, descriptions, flags, defaults and
 * constraints. The defaults and constraints each have a separate variant for free use. Most
 * getters take an isFree switch and fall back to the normal value when the free one is null.
 * ElnebexTypes gives each value type a size class and builds random values for a type.
 */
using System.Diagnostics.CodeAnalysis;
using Elnebex.Lib.Objects.Functions;
using Elnebex.Lib.Objects.Functions.Constraints;

namespace Elnebex.Lib.Meta;

public record ElnebexParameter
{
	[AllowNull] public string Id { get; init; }

	public bool IsAdvanced { get; init; } = false;

	public ElnebexVisibility Visibility { get; init; }

	[AllowNull] public string SimpleDescription { get; init; }

	public string? ApiDescription { get; init; }

	public TypeFlags[]? Flags { get; init; }

	/// <summary>
	/// A null Flags array counts as having no flags.
	/// </summary>
	public bool HasFlag(TypeFlags flag)
	{
		return Flags != null && Flags.Contains(flag);
	}

	public bool Required { get; init; } = false;

	public ElnebexType Type { get; init; }

    /// If the parameter is omitted from the request, this value is used.
    public string? Default { get; init; }
	
	/// <summary>
	/// This is the default for free use. When it is null, GetDefaultValue and GetActiveDefault
	/// return Default.
	/// </summary>
	public string? DefaultFree { get; init; }

	[AllowNull] public ElnebexParameterConstraint[] Constraints { get; init; }
    
    [AllowNull] public ElnebexParameterConstraint[] FreeConstraints { get; init; }

    public bool Random { get; init; } = false;

	public bool Monetizable { get; init; } = false;

	/// <summary>
	/// Returns a changed copy through a with-expression, and the instance it is called on keeps its
	/// own Random value.
	/// </summary>
	public ElnebexParameter IsRandom() => this with { Random = true };

	public string? GetDefaultValue(bool isFree)
	{
		if (isFree && DefaultFree != null)
		{
			return DefaultFree;
		}

		return Default;
	}

	/// <summary>
	/// Unlike GetDefaultValue, this has no fallback: a free caller gets DefaultFree even when it is
	/// null, while Default is ignored.
	/// </summary>
	public string? GetDefaultValueWith(bool isFree)
	{
		if (!isFree)
		{
			return Default;
		}
		else
		{
			return DefaultFree;
		}
	}

	/// <summary>
	/// The result starts with Random set to false, and IsRandom marks it. Null ranges leave
	/// Constraints or FreeConstraints null.
	/// </summary>
	public static ElnebexParameter Create(
		string id, ElnebexType type,
		string? defaultValue, string? defaultValueFree,
		ElnebexVisibility visibility, 
		bool monetizable, bool isAdvanced,
		string simpleDescription, string? advancedDescription = null,
		ElnebexParameterConstraint[]? range = null,
		ElnebexParameterConstraint[]? freeRange = null,
		bool isRequired = false)
	{
		return new ElnebexParameter()
		{
			Id = id, Type = type, Visibility = visibility,
			SimpleDescription = simpleDescription, ApiDescription = advancedDescription,
			Default = defaultValue, DefaultFree = defaultValueFree,
			Monetizable = monetizable, IsAdvanced = isAdvanced, Required = isRequired,
			Constraints = range, FreeConstraints = freeRange,
			Random = false
		};
	}

    public ElnebexParameterConstraint[] GetActiveConstraints(bool isFree)
	{
		// Free callers fall back to Constraints when FreeConstraints is null, and Constraints can
		// itself be null if Create was given none.
		if (isFree && FreeConstraints != null)
		{
			return FreeConstraints;
		}

		return Constraints;
	}

	public override string ToString()
	{
		return $"{nameof(ElnebexParameter)}({Id} : {Type})";
	}

	public string? GetActiveDefault(bool isFree)
	{
		if (isFree && DefaultFree != null)
		{
			return DefaultFree;
		}

		return Default;
	}
}

public static class ElnebexTypes
{
    /// <summary>
    /// Sorts types into Small, Medium or Large, and any unlisted type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static TypeWeight GetWeight(ElnebexType type)
	{
		return type switch
		{
			ElnebexType.Bool => TypeWeight.Small,
			ElnebexType.Integer => TypeWeight.Small,
			ElnebexType.Float => TypeWeight.Small,
			ElnebexType.StringMultiline => TypeWeight.Medium,
			ElnebexType.String => TypeWeight.Medium,
			ElnebexType.Seed => TypeWeight.Small,
			ElnebexType.Enum => TypeWeight.Small,
			
			ElnebexType.Image => TypeWeight.Large,
			
			_ => throw new ArgumentOutOfRangeException()
		};
	}
	
	/// <summary>
	/// Fills eight stack bytes from the shared generator and reads them as one ulong, so the whole
	/// 64-bit range is possible.
	/// </summary>
	private static ulong Random64()
	{
		Span<byte> bytes = stackalloc byte[sizeof(ulong)];
		
		Random.Shared.NextBytes(bytes);
		return BitConverter.ToUInt64(bytes);
	}
	
	private static uint Random32()
	{
		Span<byte> bytes = stackalloc byte[sizeof(uint)];
		
		Random.Shared.NextBytes(bytes);
		return BitConverter.ToUInt32(bytes);
	}

	/// <summary>
	/// Integer reinterprets the random ulong as a signed long, so negative values occur; for
	/// example, 0xFFFFFFFFFFFFFFFF becomes -1. Bool uses Next(0, 2), which gives 0 or 1. Float lies
	/// in [0, 1). String, multiline and enum values come back empty, and Image throws
	/// NotSupportedException.
	/// </summary>
	public static ElnebexValue GetRandomValue(ElnebexType type)
	{
		return type switch
		{
			ElnebexType.Bool => ElnebexValue.Bool(Random.Shared.Next(0, 2) == 1),
			ElnebexType.Integer => ElnebexValue.Integer(unchecked((long)Random64())),
			ElnebexType.Float => ElnebexValue.Float(Random.Shared.NextDouble()),
			
			ElnebexType.StringMultiline => ElnebexValue.StringMultiline(""),
			ElnebexType.String => ElnebexValue.String(""),
			ElnebexType.Seed => ElnebexValue.Seed(Random32()),
			ElnebexType.Enum => ElnebexValue.Enum(""),
			
			ElnebexType.Image => throw new NotSupportedException(),
			_ => throw new ArgumentOutOfRangeException()
		};
	}
}
