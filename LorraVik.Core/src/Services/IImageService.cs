/*
 * Both calls return image data asynchronously as a byte array.
 */
using System.Threading.Tasks;

namespace LorraVik.Core.Services
{
	public interface IImageService
	{
		Task<byte[]> TakePicture();

		Task<byte[]> SelectFromLibrary();
	}
}
