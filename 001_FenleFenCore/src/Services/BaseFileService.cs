using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FenleFen.Core.File;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;

namespace FenleFen.Core.Services
{
	/// <summary>
	/// Stores files in the app's files folder and downloads documents; the platform class opens,
	/// shares and resizes them. Also the file viewer of the dossier screens. Abstract, so the
	/// "Service" scan in App.Initialize never registers it over the platform one.
	/// </summary>
	public abstract class BaseFileService : IFileService, IFileViewer
	{
		public abstract bool SupportsImageResizing { get; }

		public abstract Task<Result<byte[]>> ResizeImage(byte[] image, int width);

		public abstract Task OpenFile(string fileName, byte[] document);

		public abstract void ShareFiles(List<string> urls);

		/// <summary>
		/// Created when missing.
		/// </summary>
		static string FilesFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

		/// <summary>
		/// Drops any folder part of the name, so the file always lands in the files folder.
		/// </summary>
		static string PathFor(string filename) => Path.Combine(FilesFolder, Path.GetFileName(filename));

		static string Write(string filename, byte[] data)
		{
			var path = PathFor(filename);
			System.IO.File.WriteAllBytes(path, data);
			return path;
		}

		/// <summary>
		/// The path on success; a failure to write comes back as a failed result.
		/// </summary>
		static Task<Result<string>> Saved(Func<string> save)
		{
			try
			{
				return Task.FromResult(Result<string>.SuccessResult(save()));
			}
			catch (Exception ex)
			{
				return Task.FromResult(Result<string>.FailedResult("Het bestand kon niet worden opgeslagen", ex));
			}
		}

		/// <summary>
		/// Downloads through the program's own download service, which sends the session token.
		/// </summary>
		static Task<FileDownload> Download(string url) => Mvx.Resolve<FenleFen.Core.IFileService>().GetDocumentBytesAsync(url);

		/// <summary>
		/// A new unique name; the extension may be given with or without its dot.
		/// </summary>
		public Task<Result<string>> SaveFile(byte[] data, string extension = "")
			=> SaveFileWithName(data, Path.ChangeExtension(Guid.NewGuid().ToString("N"), string.IsNullOrEmpty(extension) ? null : extension));

		public Task<Result<string>> SaveFileWithName(byte[] data, string filename) => Saved(() => Write(filename, data));

		public Task<Result<string>> SaveFileWithName(Stream data, string filename) => Saved(() =>
		{
			var path = PathFor(filename);
			using (var file = System.IO.File.Create(path))
			{
				data.CopyTo(file);
			}
			return path;
		});

		/// <summary>
		/// Stored under the server's file name, or a new unique name when the server sends none.
		/// </summary>
		public async Task<Result<string>> SaveFile(string url)
		{
			try
			{
				var download = await Download(url);
				return string.IsNullOrEmpty(download.FileName)
					? await SaveFile(download.Bytes)
					: await SaveFileWithName(download.Bytes, download.FileName);
			}
			catch (Exception ex)
			{
				return Result<string>.FailedResult("Het bestand kon niet worden gedownload", ex);
			}
		}

		/// <summary>
		/// Opens under the server's file name, else the item's name. A failed download is shown to
		/// the user, not thrown.
		/// </summary>
		public Task TryOpenFileAsync(BaseDossierItem file) => Execution.Try(async () =>
		{
			var download = await Download(file.DocumentUri);
			await OpenFile(string.IsNullOrEmpty(download.FileName) ? file.Name : download.FileName, download.Bytes);
		}, "Het bestand kon niet worden geopend");

		public Task OpenFile(DossierFile file, byte[] data) => OpenFile(file.Name, data);

		/// <summary>
		/// The bytes of the file at the path.
		/// </summary>
		public byte[] OpenFile(string filePath) => System.IO.File.ReadAllBytes(filePath);

		/// <summary>
		/// Returns the stored file's path; a failure to write is thrown.
		/// </summary>
		public string StoreFile(DossierFile file, byte[] data) => Write(file.Name, data);

		public void OpenUrl(string url) => Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage(url);
	}
}
