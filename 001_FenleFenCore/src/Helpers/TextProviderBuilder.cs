/*
 * Tells MvvmCross JSON localisation which text files to load from the "LanguageResources" folder
 * under the app's localisation namespace. It also gives view models a one-call lookup of their own
 * texts. Each localisable view model gets a file named after its type, plus one shared
 * "ErrorMessages" file. LocalisedText reads from the file that matches the calling view model's
 * runtime type name.
 */
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenleFen.Core.ViewModels;

namespace FenleFen.Core.Helpers
{
    public class TextProviderBuilder : MvxTextProviderBuilder
    {
        public TextProviderBuilder() : base(Core.Settings.DefaultLocalisationNamespaceKey, "LanguageResources")
        {

        }

        protected override IDictionary<string, string> ResourceFiles
        {
            get
            {
                // Picks every creatable type in this assembly whose name ends in "ViewModel" and
                // that does not implement IDoNotNeedLocalisation. The file name is the type name
                // itself. Two such types with the same name in different namespaces would make
                // ToDictionary throw.
                var result = typeof(TextProviderBuilder).GetTypeInfo().Assembly.CreatableTypes()
                    .Where(t => t.Name.EndsWith("ViewModel") && t.GetInterfaces().All(i => i != typeof(IDoNotNeedLocalisation)))
                    .ToDictionary(t => t.Name, t => t.Name);

                result.Add("ErrorMessages", "ErrorMessages");

                return result;
            }
        }
    }

    public static class TextProviderExtensions
    {
        /// <summary>
        /// Lookups go by the runtime type name. For example, a call from DocumentAddViewModel with
        /// "upload" reads key "upload" from the "DocumentAddViewModel" file. Types marked
        /// IDoNotNeedLocalisation have no file registered.
        /// </summary>
        public static string LocalisedText(this MvvmCross.Core.ViewModels.MvxViewModel viewModel, string name)
        {
            var localiser = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Localization.IMvxTextProvider>();
            var viewType = viewModel.GetType();

            return localiser.GetText(Core.Settings.DefaultLocalisationNamespaceKey, viewType.Name, name);
        }
    }
}
