/*
 * Shows read-only details of one file. Prepare copies the name, folder, type, size and creation
 * date from the context's FileOrDirectory into bindable properties, and each one raises change
 * notification through SetProperty. The fixed Label_ strings caption each value in the view.
 */
using System;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Files
{
    public class FileDetailContext
    {
        public FileOrDirectory Item { get; set; }
    }

    public class FileDetailViewModel : BaseViewModel<FileDetailContext>
    {
        /// <summary>
        /// The context, its Item and the Item's Source must be non-null, because nothing here
        /// checks them.
        /// </summary>
        public override void Prepare(FileDetailContext context)
        {
            FileName = context.Item.Name;
            // The folder falls back to the parent folder name when PathDisplay is null or empty.
            // For example, PathDisplay "" with ParentFolderName "Docs" shows "Docs".
            Folder = string.IsNullOrEmpty(context.Item.PathDisplay) ? context.Item.ParentFolderName : context.Item.PathDisplay;
            Type = context.Item.TypeDisplay;
            // Size and Created both come from the Source converted by AsDossierItem. Size is
            // assigned to a string property, so it arrives as display text.
            Size = context.Item.Source.AsDossierItem().Size;
            Created = context.Item.Source.AsDossierItem().Date;
        }

        public override string AnalyticsName => "Dossier file detail";
        protected override string GetTitle => "Bestand details";
        public string Label_FileName => "Bestandsnaam";

        private string _fileName;
        public string FileName
        {
            get { return _fileName; }
            set { SetProperty(ref _fileName, value); }
        }

        public string Label_Folder => "Map";

        private string _folder;
        public string Folder
        {
            get { return _folder; }
            set { SetProperty(ref _folder, value); }
        }

        public string Label_Type => "Type";

        private string _type;
        public string Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public string Label_Size => "Bestandsgrootte";

        private string _size;
        public string Size
        {
            get { return _size; }
            set { SetProperty(ref _size, value); }
        }

        public string Label_Created => "Aangemaakt";

        /// <summary>
        /// Nullable, matching the Date value copied from the dossier item in Prepare.
        /// </summary>
        private DateTime? _created;
        public DateTime? Created
        {
            get { return _created; }
            set { SetProperty(ref _created, value); }
        }
    }
}
