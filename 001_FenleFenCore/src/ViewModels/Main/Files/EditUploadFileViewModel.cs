/*
 * Lets the user rename a file before upload while keeping its extension fixed. Prepare copies the
 * incoming name into _fileName, the view edits only the part before the extension through
 * FileNameWithoutExt, and SaveCommand returns the full name plus a flag saying whether it differs
 * from the original. Prepare must run before the setter or SaveCommand is used, because both read
 * the stored context.
 */
using System;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main.Files
{
    public class EditUploadFileViewModelContext
    {
        public string FileName { get; set; }
    }

    public class EditUploadFileViewModelResult : EditUploadFileViewModelContext
    {
        public bool Changed { get; set; }
    }

    public class EditUploadFileViewModel : BaseViewModel<EditUploadFileViewModelContext, EditUploadFileViewModelResult>
    {
        private EditUploadFileViewModelContext _context;
        
        public override void Prepare(EditUploadFileViewModelContext parameter)
        {
            _context = parameter;
            _fileName = _context.FileName;
        }

        protected override string GetTitle => "Bestandsnaam wijzigen";
        public string Label_Hint => "Bestandsnaam";
        public string Label_Save => "Opslaan";

        private string _fileName;
        public string FileName
        {
            get => _fileName;
            set => SetProperty(ref _fileName, value);
        }

        /// <summary>
        /// The setter puts the current extension back onto the typed base name. For example,
        /// "report.pdf" with the input "notes" becomes "notes.pdf", and a name without an extension
        /// stores the input as typed.
        /// </summary>
        public string FileNameWithoutExt
        {
            get => _fileName == null ? string.Empty : System.IO.Path.GetFileNameWithoutExtension(_fileName);
            // GetExtension reads the old _fileName before SetProperty replaces it, so the
            // extension carries over.
            set => SetProperty(ref _fileName, value + System.IO.Path.GetExtension(_fileName));
        }

        public MvxAsyncCommand SaveCommand => new MvxAsyncCommand(async () =>
        {
            // A null or empty base name shows an alert and leaves the view open without setting a
            // result.
            if (string.IsNullOrEmpty(FileNameWithoutExt))
            {
                await UserDialogs.AlertAsync($"Er is geen geldige bestandnaam ingevuld");
                return;
            }

            KeyboardService.HideKeyboard();
            // Changed uses an ordinal, case-sensitive comparison against the name held at Prepare
            // time. Retyping the original name gives false, and "Report.pdf" against "report.pdf"
            // gives true.
            CloseCompletionSource?.SetResult(new EditUploadFileViewModelResult
            {
                FileName = _fileName,
                Changed = _fileName != _context.FileName
            });

            await CloseCommand.ExecuteAsync();
        });

        public override string AnalyticsName => "Rename Upload File";
    }

}
