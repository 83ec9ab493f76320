/*
 * Platform file contract: a SupportsImageResizing flag alongside ResizeImage, opening dossier
 * items or raw bytes, and saving bytes, streams or a URL, with most results wrapped in Result.
 */
using System.Threading.Tasks;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;

namespace FenleFen.Core.Services
{
	public interface IFileService
	{
		bool SupportsImageResizing { get; }
		Task<Result<byte[]>> ResizeImage(byte[] image, int width);
		Task TryOpenFileAsync(BaseDossierItem file);
		Task OpenFile(string fileName, byte[] document);
		Task<Result<string>> SaveFile(byte[] data, string extension = "");
		Task<Result<string>> SaveFileWithName(byte[] data, string filename);
		Task<Result<string>> SaveFileWithName(System.IO.Stream data, string filename);
		Task<Result<string>> SaveFile(string url);
	}
}
