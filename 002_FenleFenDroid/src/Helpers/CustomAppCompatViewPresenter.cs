using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;

namespace FenleFen.Droid.Helpers
{
    public class CustomAppCompatViewPresenter : MvxAppCompatViewPresenter
    {
        public CustomAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Like the standard activity display, but also adds the extras and intent flags from the
        /// attribute.
        /// </summary>
        protected virtual Task<bool> ShowActivityWithFlags(System.Type view, CustomActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            if (attribute.Extras != null)
            {
                intent.PutExtras(attribute.Extras);
            }

            // An empty flags array leaves the intent flags unchanged.
            if (attribute.ActivityFlags.Length > 0)
            {
                foreach (var flag in attribute.ActivityFlags)
                {
                    intent.AddFlags(flag);
                }
            }

            ShowIntent(intent, CreateActivityTransitionOptions(intent, attribute, request));
            return Task.FromResult(true);
        }

        public class CustomActivityPresentationAttribute : MvxActivityPresentationAttribute
        {
            public ActivityFlags[] ActivityFlags { get; set; }


            /// <summary>
            /// The flags are given as attribute arguments, e.g. to clear the back stack when
            /// navigating.
            /// </summary>
            public CustomActivityPresentationAttribute(params ActivityFlags[] activityFlags)
            {
                ActivityFlags = activityFlags;
            }
        }
    }


}
