/*
 * Fingerprint prompt dialog that tints itself with the current theme's primary color.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Plugin.Fingerprint.Dialog;

namespace FenleFen.Droid
{
    public class MyCustomDialogFragment : FingerprintDialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var value = new TypedValue();
            // Passing true resolves references, so value.Data holds the final color value rather
            // than a resource id.
            Context.Theme.ResolveAttribute(Resource.Attribute.colorPrimary, value, true);

            DefaultColor = new Android.Graphics.Color(value.Data);
            
            // DefaultColor is assigned before base.OnCreateView builds the view.
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
