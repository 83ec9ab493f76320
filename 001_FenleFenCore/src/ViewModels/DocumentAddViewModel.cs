/*
 * Lets a user name a document, pick a picture from the library or take one with the camera, and
 * upload it to a dossier. It can upload as a JPEG or as a PDF made from the picture. Prepare
 * supplies the dossier, whose CurrentFolderId is the upload target. Each picture command asks for
 * storage or camera permission before opening the chooser, and the result fills ImageBytes.
 * Setting Filename or ImageBytes refreshes CanUpload and the upload command's can-execute. Upload
 * optionally converts to PDF, sends the bytes, clears both fields and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using System.IO;
using MvvmCross.Plugins.PictureChooser;
using MvvmCross.Core.ViewModels;
using Acr.UserDialogs;
using FenleFen.Core.File;
using Fusillade;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using FenleFen.Core.Helpers;
using MvvmCross.Platform;

namespace FenleFen.Core.ViewModels
{
    public class DocumentAddViewModel : BaseViewModel<Models.Dossier>
    {
        private readonly IDossierService dossierService;
        private readonly IUserDialogs dialogService;
        /// <summary>
        /// Holds the chosen picture's bytes. It is null until a picture is picked and again after a
        /// successful upload.
        /// </summary>
        private byte[] imageBytes;
        private Models.Dossier dossier;
        private string filename;
        private MvxCommand<string> optionSelectedCommand;
        private MvxAsyncCommand selectPictureCommand;
        private MvxAsyncCommand takePictureCommand;
        private MvxAsyncCommand uploadDocumentCommand;

        /// <summary>
        /// Set only while a chooser is open, so ContinueFileOpenPicker can forward platform
        /// callbacks to it. It is cleared right after the chooser returns.
        /// </summary>
        private IMvxPictureChooserTask choosePictureTask;
        /// <summary>
        /// Only the exact value "pdf" switches to PDF upload. Any other string sent through
        /// OptionSelectedCommand uploads as .jpg.
        /// </summary>
        private string optionSelected = "image"; //Default Image;

        /// <summary>
        /// Texts are read from this view model's own localisation file, under the keys given.
        /// </summary>
        public string FilenameHint
        {
            get { return this.LocalisedText("documentname"); }
        }
        public string SelectPicture
        {
            get { return this.LocalisedText("selectpicture"); }
        }
        public string TakePicture
        {
            get { return this.LocalisedText("takepicture"); }
        }
        public string PDFOption
        {
            get { return this.LocalisedText("pdfoption"); }
        }

        public string ImageOption
        {
            get { return this.LocalisedText("imageoption"); }
        }

        public string Upload
        {
            get { return this.LocalisedText("upload"); }
        }

        public string PermissionMessage
        {
            get { return this.LocalisedText("permission_required"); }
        }
        public string PermissionTitle
        {
            get { return this.LocalisedText("permission_question"); }
        }
        public string PermissionOk
        {
            get { return this.LocalisedText("permission_ok"); }
        }
        public string NoPermissionMessage
        {
            get { return this.LocalisedText("permission_no"); }
        }
        public string NoPermissionTitle
        {
            get { return this.LocalisedText("permission_no_reason"); }
        }
        public string PermissionExceptionMessage
        {
            get { return this.LocalisedText("permission_exception"); }
        }

        public string UploadOkTitle
        {
            get { return this.LocalisedText("uploadok_title"); }
        }

        public string UploadOkMessage
        {
            get { return this.LocalisedText("uploadok_message"); }
        }
        public string UploadFailedMessage
        {
            get { return this.LocalisedText("uploadfailed_exception"); }
        }
        public DocumentAddViewModel(IDossierService dossierService, IUserDialogs dialogService)
        {
            this.dialogService = dialogService;
            this.dossierService = dossierService;
        }

        /// <summary>
        /// Receives the dossier passed on navigation. Its CurrentFolderId decides where the upload
        /// goes.
        /// </summary>
        public override void Prepare(Models.Dossier parameter)
        {
            Dossier = parameter;
        }

        public string Filename
        {
            get { return filename; }
            // Raising CanUpload and the command's can-execute here enables or disables the upload
            // button as the user types.
            set
            {
                SetProperty(ref filename, value);
                RaisePropertyChanged(() => CanUpload);
                UploadDocumentCommand.RaiseCanExecuteChanged();
            }
        }

        public Models.Dossier Dossier
        {
            get { return dossier; }
            set { SetProperty(ref dossier, value); }
        }

        public byte[] ImageBytes
        {
            get { return imageBytes; }
            // Refreshes the same upload state as Filename, because an upload needs both a name and
            // picture bytes.
            set
            {
                SetProperty(ref imageBytes, value);
                RaisePropertyChanged(() => CanUpload);
                UploadDocumentCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// For example, Filename "   " gives false, and "scan" with a zero-length array gives
        /// false. "scan" with picture bytes gives true.
        /// </summary>
        public bool CanUpload => !string.IsNullOrWhiteSpace(filename) && ImageBytes != null && ImageBytes.Length != 0;

        public MvxCommand<string> OptionSelectedCommand
        {
            get
            {
                // Stores the UI's choice string as is, with no check.
                return optionSelectedCommand ?? (optionSelectedCommand = new MvxCommand<string>((string t) =>
                       {
                           //Choice from UI Pick Action
                           //PDF or Image
                           optionSelected = t;
                       }));

            }
        }

        public MvxAsyncCommand SelectPictureCommand
        {
            get { return selectPictureCommand ?? (selectPictureCommand = new MvxAsyncCommand(trySelectPicture)); }
        }

        /// <summary>
        /// Asks for storage permission, showing the rationale alert first when the platform says
        /// to. A granted status opens the library. Unknown ends silently, and any other status
        /// shows the no-permission alert.
        /// </summary>
        async Task trySelectPicture()
        {
            // Getting Permissions
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    await UserDialogs.Instance.AlertAsync(PermissionMessage, PermissionTitle, PermissionOk);
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                status = results[Permission.Storage];
            }
            if (status == PermissionStatus.Granted)
            {
                await doSelectPicture();
            }
            else if (status != PermissionStatus.Unknown)
            {
                await UserDialogs.Instance.AlertAsync(NoPermissionMessage, NoPermissionTitle, PermissionOk);
            }
        }

        /// <summary>
        /// Does nothing when no chooser is pending.
        /// </summary>
        public void ContinueFileOpenPicker(object args)
        {
            choosePictureTask?.ContinueFileOpenPicker(args);
        }

        async Task doSelectPicture()
        {
            choosePictureTask = Mvx.Resolve<IMvxPictureChooserTask>();

            Stream source = null;
            try
            {
                // Asks the MvvmCross chooser for a picture scaled to at most 1024 pixels on its
                // longest side, at 92 percent JPEG quality.
                source = await choosePictureTask.ChoosePictureFromLibraryAsync(1024, 92);
            }
            catch (UnauthorizedAccessException ex)
            {
                //This can happen on Windows if the 
                //access is not properly declared in the Manifest.
                HandleException(ex, Severity.Severe, PermissionExceptionMessage);
            }
            // The task is cleared whether the pick succeeded, was cancelled or failed. A null
            // stream leaves any earlier ImageBytes as it was.
            choosePictureTask = null;
            if (source == null) return;

            using (source)
            {
                // Reads the whole stream into memory. Assigning ImageBytes then refreshes
                // CanUpload and the upload command.
                var ms = new MemoryStream();
                source.CopyTo(ms);
                ImageBytes = ms.ToArray();
                ms.Dispose();
            }
        }

        public MvxAsyncCommand TakePictureCommand
        {
            get { return takePictureCommand ?? (takePictureCommand = new MvxAsyncCommand(tryTakePicture)); }
        }

        /// <summary>
        /// Same permission flow as trySelectPicture, but for the camera, ending in doTakePicture.
        /// </summary>
        async Task tryTakePicture()
        {
            // Getting Permissions
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                {
                    await UserDialogs.Instance.AlertAsync(PermissionMessage, PermissionTitle, PermissionOk);
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                status = results[Permission.Camera];
            }
            if (status == PermissionStatus.Granted)
            {
                await doTakePicture();
            }
            else if (status != PermissionStatus.Unknown)
            {
                await UserDialogs.Instance.AlertAsync(NoPermissionMessage, NoPermissionTitle, PermissionOk);
            }
        }

        /// <summary>
        /// Same as doSelectPicture, except the chooser opens the camera with the same size and
        /// quality limits.
        /// </summary>
        async Task doTakePicture()
        {
            choosePictureTask = Mvx.Resolve<IMvxPictureChooserTask>();

            Stream source = null;
            try
            {
                source = await choosePictureTask.TakePictureAsync(1024, 92);
            }
            catch (UnauthorizedAccessException ex)
            {
                //This can happen on Windows if the 
                //access is not properly declared in the Manifest.
                HandleException(ex, Severity.Severe, PermissionExceptionMessage);
            }
            choosePictureTask = null;
            if (source == null) return;

            using (source)
            {
                var ms = new MemoryStream();
                source.CopyTo(ms);
                ImageBytes = ms.ToArray();
                ms.Dispose();
            }
        }

        public MvxAsyncCommand UploadDocumentCommand
        {
            get
            {
                // The command is enabled only while CanUpload holds, and the property setters
                // re-check it.
                return uploadDocumentCommand ??
                       (uploadDocumentCommand = new MvxAsyncCommand(doUploadDocument, () => CanUpload));
            }
        }

        async Task doUploadDocument()
        {
            IsLoading = true;
            // For example, Filename "invoice" becomes "invoice.pdf" in PDF mode and "invoice.jpg"
            // otherwise. A typed extension is not removed, so "scan.jpg" becomes "scan.jpg.jpg".
            var filenameWithExtension = $"{Filename}.{(optionSelected == "pdf" ? "pdf" : "jpg")}";
            // The PDF bytes go to the upload alone; the picked image stays for a retry.
            var uploadBytes = imageBytes;
            try
            {
                // In PDF mode the picture is written to a PDF file by the platform service, and
                // that file is read back as the bytes to upload.
                if (optionSelected == "pdf")
                {
                    //Convert Image to Pdf
                    var pdfService = Mvx.Resolve<Services.IPdfService>();
                    var pdfSavePath = await pdfService.SaveImageAsPdf(imageBytes, filenameWithExtension);
                    // An empty path means no PDF was written. IsLoading is reset here because the
                    // early return skips the reset at the end.
                    if (string.IsNullOrEmpty(pdfSavePath))
                    {
                        // If path string is empty there is no pdf file .
                        await dialogService.AlertAsync(string.Format(UploadFailedMessage, "Kan het bestand niet opslaan als pdf"));
                        IsLoading = false;
                        return;
                    }
                    var fileService = Mvx.Resolve<IFileViewer>();
                    //Opens the file and returns in a byte array to upload
                    uploadBytes = fileService.OpenFile(pdfSavePath);
                }
                //Upload file in dossier
                await dossierService.UploadFile("files", filenameWithExtension, dossier.CurrentFolderId,  uploadBytes, Priority.UserInitiated);
                // After a successful upload, clearing Filename and ImageBytes disables the upload
                // command before the view closes.
                dialogService.Toast(string.Format(UploadOkMessage, filenameWithExtension));
                Filename = string.Empty;
                ImageBytes = null;

                this.Close(this);
            }
            catch (Exception ex)
            {
                // Any failure in conversion or upload is reported with its message. Filename and
                // the picture stay set, so the user can try again.
                HandleException(ex, Severity.Severe, string.Format(UploadFailedMessage, ex.Message));
            }

            IsLoading = false;
        }

        /// <summary>
        /// These two labels are fixed text, not looked up in the localisation file.
        /// </summary>
        public string UploadButtonLabel => "Uploaden";
        public string FilenameFieldLabel => "Documentnaam";
    }
}
