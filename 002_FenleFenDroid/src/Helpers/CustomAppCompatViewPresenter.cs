/*
 * Extends the MvvmCross AppCompat presenter so that navigation hints can close whole groups of
 * Android activities. The constructor registers an ActivityTracker with the application. The
 * tracker and the presenter share one list: the tracker adds each created activity and removes
 * each destroyed one, and ChangePresentation reads that list to finish activities or clear
 * fragment back stacks before handing the hint to the base presenter. A nested attribute carries
 * intent flags and extras, which ShowActivityWithFlags copies onto the launch intent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using MvvmCross.Core.ViewModels;
using FenleFen.Core;
using FenleFen.Droid.Activities;

namespace FenleFen.Droid.Helpers
{
    public class CustomAppCompatViewPresenter : MvxAppCompatViewPresenter
    {
        // The activities that are alive, followed through their lifecycle, so a hint can finish the
        // ones it leaves behind.
        private readonly List<Activity> activities = new List<Activity>();

        public CustomAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
            ((Application)Application.Context).RegisterActivityLifecycleCallbacks(new ActivityTracker(activities));
        }

        /// <summary>
        /// Signing in leaves the login screens behind and signing out the main screens; a new root
        /// clears the screens stacked in the content frame.
        /// </summary>
        public override void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is SignInPresentationHint)
                FinishAll<AuthActivity>();
            else if (hint is SignOutPresentationHint)
                FinishAll<MainActivity>();
            else if (hint is ResetRootNavigationPresentationHint)
                foreach (var mainActivity in activities.OfType<MainActivity>())
                    mainActivity.SupportFragmentManager.PopBackStackImmediate(null, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
            // The base presenter still sees every hint, including the three handled above.
            base.ChangePresentation(hint);
        }

        private void FinishAll<TActivity>() where TActivity : Activity
        {
            // A snapshot is enumerated, so the tracker can change the shared list while activities
            // finish without breaking the loop.
            foreach (var activity in activities.OfType<TActivity>().ToList())
                activity.Finish();
        }

        /// <summary>
        /// Builds the intent MvvmCross would use for the request, adds the attribute's extras and
        /// flags, and starts it with the attribute's transition options. It reports success as soon
        /// as the intent is handed off.
        /// </summary>
        protected virtual Task<bool> ShowActivityWithFlags(System.Type view, CustomActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            if (attribute.Extras != null)
            {
                intent.PutExtras(attribute.Extras);
            }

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

        private class ActivityTracker : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            private readonly List<Activity> activities;

            public ActivityTracker(List<Activity> activities)
            {
                this.activities = activities;
            }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => activities.Add(activity);
            public void OnActivityDestroyed(Activity activity) => activities.Remove(activity);
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityResumed(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        }

        public class CustomActivityPresentationAttribute : MvxActivityPresentationAttribute
        {
            public ActivityFlags[] ActivityFlags { get; set; }


            /// <summary>
            /// With params, [CustomActivityPresentation(ActivityFlags.ClearTop,
            /// ActivityFlags.NewTask)] stores a two-element array. No arguments give an empty
            /// array, so no flags are added.
            /// </summary>
            public CustomActivityPresentationAttribute(params ActivityFlags[] activityFlags)
            {
                ActivityFlags = activityFlags;
            }
        }
    }


}
