/*
 * Defines an image contract with its dimensions, resizing and serialization, plus an exception for
 * images that cannot be loaded.
 */
using System.Buffers;

namespace Elnebex.Lib.Interfaces;

public class ImageUnableToLoadException : Exception { }

public interface IElnebexImage
{
	int Width { get; }
	int Height { get; }

	public int PixelCount => Width * Height;

	IElnebexImage Resize(int width, int height);
	Task<IElnebexImage> ResizeAsync(int width, int height);
	
	Stream Serialize();
}
