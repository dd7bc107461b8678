using Elnebex.Lib.Interfaces;

namespace Elnebex.Lib.Tests;

/// <summary>
/// A size-only image; images are the caller's to supply.
/// </summary>
public record TestImage(int Width, int Height) : IElnebexImage
{
	public IElnebexImage Resize(int width, int height) => new TestImage(width, height);
	public Task<IElnebexImage> ResizeAsync(int width, int height) => Task.FromResult(Resize(width, height));
	public Stream Serialize() => Stream.Null;
}
