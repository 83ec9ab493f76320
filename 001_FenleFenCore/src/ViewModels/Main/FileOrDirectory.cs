/*
 * Describes one entry in a dossier listing, either a folder or a file, and derives display values
 * from its Type, Name and Path. Type places the entry among directories, documents or images, and
 * that choice picks the icon. The two commands are assigned from outside; ShowAltCommand reflects
 * whether the alternative one is set. GetOnlineDossierFileUrl derives a file identifier from
 * Source, chosen by the prefix of a folder id.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using MvvmCross.Commands;
using System;
using System.Linq;

namespace FenleFen.Core.ViewModels.Main
{
    public class FileOrDirectory
    {
        /// <summary>
        /// Membership here drives IsDocumentType; for the icon, any non-directory that is not an
        /// image gets the document icon, whether or not it is listed here.
        /// </summary>
        private static readonly DossierItemType[]
            DocumentTypes = new[]
            {
                DossierItemType.DOC, DossierItemType.DOCX, DossierItemType.PDF, DossierItemType.PPT,
                DossierItemType.PPTX, DossierItemType.TXT, DossierItemType.XLS, DossierItemType.XLSX,
                DossierItemType.ZIP
            };

        private static readonly DossierItemType[]
            ImageTypes = new[] { DossierItemType.JPG, DossierItemType.JPEG, DossierItemType.PNG };

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public BaseDossierItem Source { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
        public string ParentFolderName { get; set; }

        /// <summary>
        /// Drops the final character of Path and removes every "//Dossier/" segment, so
        /// "//Dossier/A/B/" becomes "A/B".
        /// </summary>
        public string PathDisplay => string.IsNullOrEmpty(Path)
            ? string.Empty
            : Path.Substring(0, Path.Length - 1).Replace("//Dossier/", "");

        public bool IsWritable { get; set; }

        public bool IsDirectory => Type == DossierItemType._Folder || Type == DossierItemType._DossierOnline;

        public bool IsDocumentType => DocumentTypes.Contains(Type);

        public bool IsImageType => ImageTypes.Contains(Type);

        public bool ShowPathLabel => !string.IsNullOrEmpty(Path);

        /// <summary>
        /// The ".dossieronline.zip" suffix is removed wherever it occurs, so "x.dossieronline.zip"
        /// displays as "x".
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(Name) ? string.Empty : Name.Replace(".dossieronline.zip", "");

        public DossierItemType Type { get; set; }

        public override string ToString() => Name;

        public FileOrDirectoryIconType IconType
        {
            get
            {
                // Directories are checked first, so a folder never gets the image or document
                // icon.
                if (IsDirectory) return IsWritable ? FileOrDirectoryIconType.WritableDirectory : FileOrDirectoryIconType.Directory;
                return IsImageType ? FileOrDirectoryIconType.Image : FileOrDirectoryIconType.Document;
            }
        }

        public string TypeDisplay
        {
            get
            {
                switch (Type)
                {
                    case DossierItemType.ZIP:
                        return "Bestandsarchief";
                    default:
                        // Every type except ZIP reads as the enum name plus a suffix, so PDF gives
                        // "PDF document".
                        return $"{Type} document";
                }
            }
        }

        public string GetOnlineDossierFileUrl(string folderId)
        {
            // The id is lowercased, so prefix checks ignore case. An "ed_ea" prefix yields an MD5
            // hash of Source.Name, any other "ed_" prefix yields the item's FileId, and everything
            // else yields Base64 of the name. An empty or null id returns an empty string without
            // touching Source.
            if (string.IsNullOrEmpty(folderId)) return string.Empty;
            folderId = folderId.ToLower();
            if (folderId.StartsWith("ed_"))
            {
                if (folderId.StartsWith("ed_ea"))
                    return CryptoHelper.MD5Hashed(Source.Name);
                return Source.AsDossierItem().FileId;
            }

            return CryptoHelper.Base64Encoded(Source.Name);
        }

        public MvxAsyncCommand NavigateCommand { get; set; }

        public MvxAsyncCommand AltCommand { get; set; }

        public bool ShowAltCommand => AltCommand != null;
    }
}
