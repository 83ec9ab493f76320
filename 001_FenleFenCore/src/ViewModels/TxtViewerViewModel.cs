/*
 * Shows the text of one dossier document. Prepare keeps the document and then downloads its
 * contents as a string through the file service. The title is the document's visible name.
 */
using FenleFen.Core.Resources;
using System;
using static FenleFen.Core.Models.Dossier;

namespace FenleFen.Core.ViewModels
{
    public class TxtViewerViewModel : BaseViewModel<Models.Dossier.Content>, IDoNotNeedLocalisation
    {
        public override string Title
        {
            get { return Document.VisibleName; }
        }


        private string documentText;
        private IFileService fileService;


        public TxtViewerViewModel(IFileService fileService)
        {
            this.fileService = fileService;
        }



        public Content Document { get; private set; }

        public string DocumentText
        {
            get { return documentText; }
            private set { SetProperty(ref documentText, value); }
        }


        /// <summary>
        /// Document is set before the await, so Title works at once. DocumentText arrives later and
        /// raises PropertyChanged through SetProperty, so the bound view updates when the download
        /// finishes.
        /// </summary>
        public override async void Prepare(Content parameter)
        {
            Document = parameter;
            DocumentText = await fileService.GetDocumentAsStringAsync(parameter.DocumentUri, Fusillade.Priority.UserInitiated);
        }
    }
}
