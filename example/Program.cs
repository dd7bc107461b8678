// Runs one request through the built-in catalog as a caller would:
//   dotnet run --project example -- <function id or alias> [--free] [name=value ...]
using System.Globalization;
using Elnebex.Lib;
using Elnebex.Lib.Interfaces;
using Elnebex.Lib.Meta;
using Elnebex.Lib.Objects;
using Elnebex.Lib.Objects.Functions;

// Only the alias table is searched, so a function id is accepted only when it also appears there
// as a key; the catalog tests expect "upscale" to map to itself.
var catalog = ElnebexCatalog.InstantiateBuiltinCatalog();
if (args.Length == 0 || !catalog.Aliases.TryGetValue(args[0], out var functionId))
{
	Console.WriteLine("Unknown function. Known ids: " + string.Join(", ", catalog.Functions.Keys));
	return 1;
}

var function = catalog.Functions[functionId];
// "--free" may sit anywhere after the function name and switches every default and constraint
// lookup below to the free tier.
var free = args.Contains("--free");
// Splitting on the first '=' keeps any later '=' in the value, and a bare name becomes an empty
// string; ToDictionary throws when the same name is given twice.
var given = args.Skip(1).Where(a => a != "--free").Select(a => a.Split('=', 2))
	.ToDictionary(kv => kv[0], kv => kv.Length > 1 ? kv[1] : "");
var ok = true;

// Unknown names are reported but the run goes on, so every problem in one call is listed before
// the exit code says it failed.
foreach (var name in given.Keys.Where(n => function.Inputs.All(i => i.Id != n)))
{
	Console.WriteLine($"{name}: not an input of {function.Id}");
	ok = false;
}

var inputs = new ElnebexValueMap();
foreach (var input in function.Inputs)
{
	// A given value wins over the tier's default, and an empty given value still counts as text
	// and goes to Parse.
	var text = given.GetValueOrDefault(input.Id) ?? input.GetActiveDefault(free);
	ElnebexValue value;
	// With no text, a Random input gets a generated value; any other input is left out of the map
	// entirely.
	if (text != null) value = Parse(input.Type, text);
	else if (input.Random) value = ElnebexTypes.GetRandomValue(input.Type);
	else continue;

	// GetActiveConstraints can return null for an input with no constraints in this tier, hence
	// the empty fallback.
	foreach (var constraint in input.GetActiveConstraints(free) ?? [])
	{
		// Check takes the value by ref and may replace it, for example by padding text or resizing
		// an image, so the stored value is the fixed one; a failing value is still stored.
		if (constraint.Check(ref value) is { } error)
		{
			Console.WriteLine($"{input.Id}: {error.HumanifyConstraintError()}");
			ok = false;
		}
	}
	inputs[input.Id] = value;
}

// Function constraints see the whole map and, as the request tests show, can fill in entries such
// as width and height from the model.
foreach (var constraint in function.GetActiveConstraints(free))
{
	if (constraint.Check(inputs) is { } error)
	{
		Console.WriteLine($"{constraint.GetType().Name}: {error.HumanifyConstraintError()}");
		ok = false;
	}
}

foreach (var (name, value) in inputs)
	Console.WriteLine(string.Create(CultureInfo.InvariantCulture, $"{name}={value.Value}"));
// GetPrice returns null when a value its formula needs is absent.
var price = function.Pricing.GetPrice(inputs);
Console.WriteLine(price is { } p ? string.Create(CultureInfo.InvariantCulture, $"price: {p}") : "price: unknown");
return ok ? 0 : 1;

// Enum text is not checked here; the enum constraint rejects unknown values afterwards.
static ElnebexValue Parse(ElnebexType type, string text) => type switch
{
	ElnebexType.Integer => ElnebexValue.Integer(long.Parse(text, CultureInfo.InvariantCulture)),
	ElnebexType.Seed => ElnebexValue.Seed(long.Parse(text, CultureInfo.InvariantCulture)),
	ElnebexType.Float => ElnebexValue.Float(double.Parse(text, CultureInfo.InvariantCulture)),
	ElnebexType.Bool => ElnebexValue.Bool(bool.Parse(text)),
	ElnebexType.String => ElnebexValue.String(text),
	ElnebexType.StringMultiline => ElnebexValue.StringMultiline(text),
	ElnebexType.Enum => ElnebexValue.Enum(text),
	ElnebexType.Image => ElnebexValue.Image(ExampleImage.FromText(text)),
	_ => throw new ArgumentOutOfRangeException(nameof(type))
};

/// <summary>
/// Stands for the caller's image library: it holds only a size, written WIDTHxHEIGHT.
/// </summary>
record ExampleImage(int Width, int Height) : IElnebexImage
{
	/// <summary>
	/// "640x480" splits into "640" and "480", giving width 640 and height 480.
	/// </summary>
	public static ExampleImage FromText(string text)
	{
		var parts = text.Split('x');
		return new ExampleImage(int.Parse(parts[0]), int.Parse(parts[1]));
	}

	public IElnebexImage Resize(int width, int height) => new ExampleImage(width, height);
	public Task<IElnebexImage> ResizeAsync(int width, int height) => Task.FromResult(Resize(width, height));
	// There are no pixels to write.
	public Stream Serialize() => throw new NotSupportedException();
	/// <summary>
	/// Without this override the record would print its member list; the input listing prints the
	/// image as WIDTHxHEIGHT.
	/// </summary>
	public override string ToString() => $"{Width}x{Height}";
}
