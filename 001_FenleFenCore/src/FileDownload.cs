/*
 * Holds the bytes of a downloaded document and the file name that came with it.
 */
namespace FenleFen.Core
{
	public class FileDownload
	{
		public FileDownload()
		{
		}

		public byte[] Bytes { get; set; }

		public string FileName { get; set; }
	}
}
