/*
 * Gets dossier files from the file service and hands their bytes to a file viewer, either to open
 * one file or to store several. TryOpenFileAsync first makes sure storage permission is granted,
 * asking the user if needed, and only then downloads and opens the file. DownloadFiles downloads
 * files in order while a loading indicator is shown. In both paths, a non-empty file name from the
 * download replaces the file's Name before the viewer gets it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Acr.UserDialogs;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Net.Http;
using Fusillade;

namespace FenleFen.Core.File
{
    public class FileManager : IFileManager
    {
        IFileService fileService;
        IUserDialogs dialogService;
        IFileViewer fileViewer;
        public FileManager(IFileService fileService, IFileViewer fileViewer, IUserDialogs dialogService)
        {
            this.dialogService = dialogService;
            this.fileService = fileService;
            this.fileViewer = fileViewer;
        }

        public async Task TryOpenFileAsync(DossierFile file)
        {
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // When storage is not granted, the rationale alert is shown first if the platform asks
            // for it. The permission is then requested, and its answer replaces status.
            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    await ShowAlert("Opslagrechten nodig", "Je moet bestandstoestemming geven om bestanden te kunnen downloaden", "OK");
                }
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                status = results[Permission.Storage];
            }

            // Granted opens the file, Unknown ends silently, and any other status, such as denied,
            // shows an alert.
            if (status == PermissionStatus.Granted)
            {
                await openFile(file);
            }
            else if (status != PermissionStatus.Unknown)
            {
                await ShowAlert("Geen toestemming", "Je moet toestemming geven om het bestand op te slaan.", "OK");
            }
        }

        /// <summary>
        /// A null result or null bytes means nothing is opened and the user is not told; a failed
        /// download is shown.
        /// </summary>
        async Task openFile(DossierFile file)
        {
            try
            {
                var fileDataResult = await fileService.GetDocumentBytesAsync(file.DocumentUri, Priority.UserInitiated);
                if (fileDataResult != null && fileDataResult.Bytes != null)
                {
                    if (!string.IsNullOrEmpty(fileDataResult.FileName))
                    {
                        // Example: a download named report.pdf renames the file before the viewer
                        // opens it.
                        file.Name = fileDataResult.FileName;
                    }

                    await fileViewer.OpenFile(file, fileDataResult.Bytes);
                }
            }
            catch (OpenFileFailedException ex)
            {
                // The alert uses the exception message as its text and File as its title. The
                // exception is then rethrown so the caller of TryOpenFileAsync sees it.
                await ShowAlert(ex.Message, "File", "OK");
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown the same way, then swallowed.
                Mvx.Error(ex.Message);
                await ShowAlert(ex.Message, "File", "OK");
            }
        }

        /// <summary>
        /// Returns whatever StoreFile returned, one entry per stored file. An empty list gives an
        /// empty result; a failed download throws.
        /// </summary>
        public async Task<List<string>> DownloadFiles(List<DossierFile> files)
        {
            List<string> result = new List<string>();

            try
            {
                UserDialogs.Instance.ShowLoading("Downloaden bestanden");

                // The first exception stops the loop and is passed on to the caller.
                foreach (var file in files)
                {
                    // Downloads run one after another. A result without bytes adds no entry, so
                    // the list can be shorter than files.
                    var fileDataResult = await fileService.GetDocumentBytesAsync(file.DocumentUri, Priority.UserInitiated);
                    if (fileDataResult != null && fileDataResult.Bytes != null)
                    {
                        if (!string.IsNullOrEmpty(fileDataResult.FileName))
                        {
                            file.Name = fileDataResult.FileName;
                        }

                        result.Add(fileViewer.StoreFile(file, fileDataResult.Bytes));
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Error(ex.Message);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so the loading indicator is always hidden.
                UserDialogs.Instance.HideLoading();
            }

            return result;
        }

        /// <summary>
        /// Returns the alert task so callers can await its dismissal.
        /// </summary>
        public Task ShowAlert(string message, String title, string okText)
        {
            return UserDialogs.Instance.AlertAsync(message, title, okText);
        }
    }
}
