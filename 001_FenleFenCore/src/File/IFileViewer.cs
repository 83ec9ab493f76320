/*
 * Declares opening URLs, opening or storing dossier file bytes, reading a file path back into
 * bytes, and sharing files by URL.
 */
using System.Threading.Tasks;
using FenleFen.Core.Models;
using System.Collections.Generic;

namespace FenleFen.Core.File
{
	public interface IFileViewer
	{
		void OpenUrl(string url);
		Task OpenFile(DossierFile file, byte[] data);
		byte[] OpenFile (string filePath);
		string StoreFile(DossierFile file, byte[] data);
		void ShareFiles(List<string> urls);
	}
}
