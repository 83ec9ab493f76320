/*
 * Declares saving image bytes as a PDF under a file name, returning a string.
 */
using System.Threading.Tasks;

namespace FenleFen.Core.File
{
    public interface IPdfService
    {
        Task<string> SaveImageAsPdf(byte[] imageData, string fileName);
    }
}
