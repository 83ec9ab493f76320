/*
 * Declares dossier operations: loading a folder with optional sorting, loading an online archive
 * entry by folder id and file URL, and uploading file bytes to a folder.
 */
using System;
using System.Threading.Tasks;
using Akavache;
using FenleFen.Core.Models;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Api.DTO;
using Splat;
using Fusillade;

namespace FenleFen.Core.Api.Services
{
    public interface IDossierService
    {
        /// <summary>
        /// sortOrder is nullable, and it defaults to null when no ordering is requested.
        /// </summary>
        Task<IObservable<Dossier>> GetDossierAsync(string folder, Priority priority = Priority.UserInitiated, DossierSortOrder? sortOrder = null);
        Task<IObservable<DossierOnlineArchive>> GetOnlineArchive(
            string folderId,
            string fileUrl,
            Priority priority = Priority.UserInitiated);

        /// <summary>
        /// This method takes raw bytes, while IFileClient.UploadFile takes the content as base64
        /// text.
        /// </summary>
        Task UploadFile(
            string uploadType,
            string filename,
            string folderId,
            byte[] contentBytes,
            Priority priority = Priority.UserInitiated);
    }
}
