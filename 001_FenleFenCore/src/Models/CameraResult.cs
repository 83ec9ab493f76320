/*
 * Pairs a file path with a byte array in a single result object.
 */
namespace FenleFen.Core.Models
{
	public class CameraResult
	{
		public string FilePath { get; set; }

		public byte[] ByteArray { get; set; }
	}
}
