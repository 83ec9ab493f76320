/*
 * Saves one or several images as a PDF under a file name and returns a string asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenleFen.Core.Services
{
	public interface IPdfService
	{
		Task<string> SaveImageAsPdf(IEnumerable<byte[]> imageData, string fileName);
		Task<string> SaveImageAsPdf(byte[] imageData, string fileName);
	}
}
