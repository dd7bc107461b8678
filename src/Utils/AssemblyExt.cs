using System.Reflection;

namespace Elnebex.Utils;

public static class AssemblyExt
{
	/// <summary>
	/// Opens an embedded resource named relative to the assembly's root namespace, e.g.
	/// "data.diffusion_models.csv". Throws when the assembly holds no such resource.
	/// </summary>
	public static StreamReader LoadStreamReaderFromResource(this Assembly assembly, string name)
	{
		var fullName = assembly.GetName().Name + "." + name;
		var stream = assembly.GetManifestResourceStream(fullName)
			?? throw new FileNotFoundException($"Embedded resource '{fullName}' not found", fullName);
		return new StreamReader(stream);
	}
}
