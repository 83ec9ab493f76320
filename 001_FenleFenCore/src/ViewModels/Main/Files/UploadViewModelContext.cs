/*
 * Bundles the files to upload with an optional target folder. Every constructor runs the
 * files-only constructor first, and the overloads that take a folder then stamp that folder's Id
 * onto each file.
 */
using System.Collections.Generic;
using FenleFen.Core.Models;

namespace FenleFen.Core.ViewModels.Main.Files
{
    public class UploadViewModelContext
    {
        public UploadViewModelContext(UploadFolder uploadFolder, IEnumerable<UploadFile> files) : this(files)
        {
            UploadFolder = uploadFolder;
            // This loop enumerates the files sequence once; later reads of Files enumerate it
            // again.
            foreach (var file in files)
                file.FolderId = UploadFolder.Id;
        }

        public UploadViewModelContext(UploadFolder uploadFolder, UploadFile uploadFile)
            : this(new[] { uploadFile })
        {
            UploadFolder = uploadFolder;
            uploadFile.FolderId = uploadFolder.Id;
        }

        public UploadViewModelContext(UploadFile file) : this(new[] { file })
        {
        }

        public UploadViewModelContext(IEnumerable<UploadFile> files)
        {
            UploadFolder = null;
            Files = files;
        }

        /// <summary>
        /// True for the constructors that take no folder, because only the folder overloads set
        /// UploadFolder.
        /// </summary>
        public bool ShowRecentFolders => UploadFolder == null;
        public UploadFolder UploadFolder { get; private set; }
        public IEnumerable<UploadFile> Files { get; private set; }
    }
}
