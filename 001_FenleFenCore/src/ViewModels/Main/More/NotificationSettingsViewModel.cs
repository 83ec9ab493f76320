/*
 * Holds the on/off state of three notification categories as bindable properties with fixed
 * labels. Nothing here loads or saves these values, so they start false and change only through
 * bindings.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main.More
{
    public class NotificationSettingsViewModel : BaseViewModel
    {
        public override string AnalyticsName { get { return null; } }

        protected override string GetTitle => "Notificaties";

        public string Label_Tasks => "Taken";

        public string Label_PendingDocuments => "Te accorderen documenten";

        public string Label_Forms => "Formulieren";

        public string Label_Other => "Overig";

        public string Label_NewDocuments => "Nieuwe documenten in dossier";

        /// <summary>
        /// Each setter goes through SetProperty, which raises change notification only when the
        /// value actually changes.
        /// </summary>
        private bool _enablePendingDocuments;
        public bool EnablePendingDocuments
        {
            get => _enablePendingDocuments;
            set
                => SetProperty(ref _enablePendingDocuments, value);
        }

        private bool _enableForms;
        public bool EnableForms
        {
            get => _enableForms;
            set
                => SetProperty(ref _enableForms, value);
        }

        private bool _enableNewDocuments;
        public bool EnableNewDocuments
        {
            get => _enableNewDocuments;
            set
                => SetProperty(ref _enableNewDocuments, value);
        }
    }
}
