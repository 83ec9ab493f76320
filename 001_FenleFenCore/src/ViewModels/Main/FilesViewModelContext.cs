/*
 * Carries navigation parameters for the files screen: the company and folder to open, its parent,
 * a listing URI, and whether uploads are allowed.
 */
namespace FenleFen.Core.ViewModels.Main
{
    public class FilesViewModelContext
    {
        public int? CompanyId { get; set; }

        public string CompanyName { get; set; }

        public string ParentFolderId { get; set; }

        public string FolderId { get; set; }

        public string OnlineDossier_ListDocsUri { get; set; }

        public string FolderName { get; set; }

        public bool CanUpload { get; set; }
    }
}
