/*
 * Opens an address in the device's maps app by starting a view intent for a geo URI from the
 * current top activity, then returns an already completed task.
 */
using System.Threading.Tasks;
using Android.Content;
using FenleFen.Core;
using MvvmCross.Platform;
using MvvmCross.Platforms.Android;

namespace FenleFen.Droid.Services
{
    /// <summary>
    /// Opens the address in the device's maps app.
    /// </summary>
    public class AndroidMapsService : IMapsService
    {
        public Task ViewAddress(string address)
        {
            // The encoded address goes in the query of a geo URI at 0,0, so the maps app searches
            // for it; "Main St 1" becomes geo:0,0?q=Main%20St%201.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("geo:0,0?q=" + Android.Net.Uri.Encode(address)));
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivity(intent);
            return Task.CompletedTask;
        }
    }
}
