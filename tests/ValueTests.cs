/*
 * Tests the typed readers of ElnebexValueMap, random values and weights per ElnebexType, and the
 * UI view descriptors. The shared Map mixes factory-built values with ones set through object
 * initialisers holding uint, byte and float payloads, so each reader is checked against several
 * CLR payload types.
 */
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects.Functions;

namespace Elnebex.Lib.Tests;

public class ValueTests
{
	static readonly ElnebexValueMap Map = new()
	{
		["int"] = new ElnebexValue { Type = ElnebexType.Integer, Value = 7 },
		["uint"] = new ElnebexValue { Type = ElnebexType.Integer, Value = uint.MaxValue },
		["byte"] = new ElnebexValue { Type = ElnebexType.Integer, Value = (byte)3 },
		["long"] = ElnebexValue.Integer(-5),
		["float"] = ElnebexValue.Float(0.5),
		["single"] = new ElnebexValue { Type = ElnebexType.Float, Value = 0.25f },
		["text"] = ElnebexValue.StringMultiline("hi"),
		["enum"] = ElnebexValue.Enum("png"),
		["null"] = new ElnebexValue { Type = ElnebexType.Image },
	};

	[Fact]
	public void TypedReads_AcceptOnlyTheirTypes()
	{
		// GetNumeric widens int, uint and byte payloads, throws InvalidOperationException for a
		// float and KeyNotFoundException for a missing key.
		Assert.Equal(7, Map.GetNumeric("int"));
		Assert.Equal(uint.MaxValue, Map.GetNumeric("uint"));
		Assert.Equal(3, Map.GetNumeric("byte"));
		Assert.Throws<InvalidOperationException>(() => Map.GetNumeric("float"));
		Assert.Throws<KeyNotFoundException>(() => Map.GetNumeric("missing"));

		Assert.True(Map.TryGetInteger("long", out var l));
		Assert.Equal(-5, l);
		// TryGetInteger returns false for a float or a missing key instead of throwing.
		Assert.False(Map.TryGetInteger("float", out _));
		Assert.False(Map.TryGetInteger("missing", out _));

		Assert.Equal(0.5, Map.GetAsFloat("float"));
		// A float payload of 0.25f reads back as the double 0.25.
		Assert.Equal(0.25, Map.GetAsFloat("single"));
		// An integer payload gives null rather than being converted.
		Assert.Null(Map.GetAsFloat("long"));

		Assert.True(Map.TryGetStringOrEnum("text", out var text));
		Assert.Equal("hi", text);
		// String, multiline and enum payloads all read as text.
		Assert.True(Map.TryGetStringOrEnum("enum", out var format));
		Assert.Equal("png", format);
		Assert.False(Map.TryGetStringOrEnum("long", out _));

		// GetImage throws KeyNotFoundException for a null payload, a non-image value and a missing
		// key alike.
		Assert.Throws<KeyNotFoundException>(() => Map.GetImage("null"));
		Assert.Throws<KeyNotFoundException>(() => Map.GetImage("text"));
		Assert.Throws<KeyNotFoundException>(() => Map.GetImage("missing"));

		var bare = Map.ToBareValues();
		Assert.Equal(Map.Count, bare.Count);
		Assert.Equal("png", bare["enum"]);
		// Every key is kept in the bare map, including ones whose payload is null.
		Assert.Null(bare["null"]);
	}

	[Fact]
	public void RandomValuesAndWeights_FollowType()
	{
		for (int i = 0; i < 100; i++)
		{
			var seed = ElnebexTypes.GetRandomValue(ElnebexType.Seed);
			Assert.Equal(ElnebexType.Seed, seed.Type);
			// Seeds are stored as long and, over 100 draws, stay within 0 to uint.MaxValue.
			Assert.InRange((long)seed.Value!, 0, uint.MaxValue);
		}
		Assert.IsType<bool>(ElnebexTypes.GetRandomValue(ElnebexType.Bool).Value);
		// Images cannot be generated at random.
		Assert.Throws<NotSupportedException>(() => ElnebexTypes.GetRandomValue(ElnebexType.Image));

		Assert.Equal(TypeWeight.Large, ElnebexTypes.GetWeight(ElnebexType.Image));
		Assert.Equal(TypeWeight.Medium, ElnebexTypes.GetWeight(ElnebexType.StringMultiline));
		Assert.Equal(TypeWeight.Small, ElnebexTypes.GetWeight(ElnebexType.Seed));
		// A value outside the enum throws rather than getting a default weight.
		Assert.Throws<ArgumentOutOfRangeException>(() => ElnebexTypes.GetWeight((ElnebexType)99));
	}

	[Fact]
	public void UiDescriptors_OrderInputsAndTellPaidOnly()
	{
		ElnebexUiInput Ui(string id, ElnebexVisibility visibility) => new() { Id = id, Visibility = visibility };
		var view = new ElnebexUiView
		{
			InputsMain = [Ui("prompt", ElnebexVisibility.All)],
			InputsAdvanced = [Ui("steps", ElnebexVisibility.AllExceptFree), Ui("seed", ElnebexVisibility.AllWeb)],
		};
		// AllInputs lists the main inputs first, then the advanced ones.
		Assert.Equal(["prompt", "steps", "seed"], view.AllInputs().Select(i => i.Id));
		// Only AllExceptFree and WebPaid count as web-paid-only; All, AllWeb and Api do not.
		Assert.Equal([false, true, false], view.AllInputs().Select(i => i.IsWebPaidOnly()));
		Assert.True(Ui("x", ElnebexVisibility.WebPaid).IsWebPaidOnly());
		Assert.False(Ui("x", ElnebexVisibility.Api).IsWebPaidOnly());
	}
}
