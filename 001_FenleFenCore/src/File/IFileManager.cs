/*
 * Declares opening a single dossier file and downloading several files, which returns a list of
 * strings.
 */
using FenleFen.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace FenleFen.Core.File
{
    public interface IFileManager
    {
        Task TryOpenFileAsync(DossierFile file);
        Task<List<string>> DownloadFiles(List<DossierFile> files);
    }
}
