/*
 * Carries a downloaded file's name together with its raw bytes.
 */
namespace FenleFen.Core.Models
{
    public class FileDownload
    {
        public string FileName { get; set; }
        public byte[] Bytes { get; set; }
    }
}
