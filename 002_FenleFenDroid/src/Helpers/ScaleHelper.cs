using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace FenleFen.Droid.Helpers
{
    /// <summary>
    /// Helper class for Android's DPI conversions.
    /// </summary>
    public class ScaleHelper
    {
        Resources _res;
        Context _context;
        static ScaleHelper _instance;
        public static ScaleHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScaleHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Must run before any other member, since until then _res and _context are null and every
        /// conversion or size lookup throws.
        /// </summary>
        public void Init(Context context)
        {
            _context = context;
            _res = context.Resources;
        }

        /// <summary>
        /// Converts dip/dp into pixels.
        /// Note that this should be used for dynamics views only as dimension.xml, from resources is already converting DIP to pixels
        /// </summary>
        /// <returns>Value converted to pixels(int)</returns>
        /// <param name="dp">Value to convert to pixels from dip/dp.</param>
        public int DpToPx(int dp)
        {
            // The cast truncates rather than rounds: at density 2.625, 10 dp gives 26.25 and
            // returns 26.
            return (int)(dp * _res.DisplayMetrics.Density);
        }

        /// <summary>
        /// Converts pixels into dp/dip.
        /// </summary>
        /// <returns>Value converted to dip/dp(int)</returns>
        /// <param name="px">Value to convert into dip/dp from pixels.</param>
        public int PxToDp(int px)
        {
            // Also truncated: 100 px at density 2.625 gives 38.09 and returns 38.
            return (int)(px / _res.DisplayMetrics.Density);
        }

        /// <summary>
        /// Returns device screen's width in pixels
        /// </summary>
        /// <value>The width in px.</value>
        public int WidthInPx
        {
            get
            {
                return _res.DisplayMetrics.WidthPixels;
            }
        }

        /// <summary>
        /// Returns device screen's height in pixels
        /// </summary>
        /// <value>The height in px.</value>
        public int HeightInPx
        {
            get
            {
                // The resource metrics already leave out an on-screen navigation bar.
                return _res.DisplayMetrics.HeightPixels;
            }
        }

        int getSoftButtonsBarHeight()
        {
            // GetRealMetrics exists only from API 17, so older devices report no bar.
            if ((int)Build.VERSION.SdkInt < 17)
                return 0;

            IWindowManager windowManager = _context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
            Android.Util.DisplayMetrics metrics = new DisplayMetrics();
            // GetMetrics leaves out system decorations such as the navigation bar. GetRealMetrics
            // then overwrites the same object with the full size, so realHeight must be read in
            // between.
            windowManager.DefaultDisplay.GetMetrics(metrics);
            int realHeight = metrics.HeightPixels;
            windowManager.DefaultDisplay.GetRealMetrics(metrics);
            int heightWithSoftButtons = metrics.HeightPixels;
            // Equal heights mean there is no on-screen bar, and the result is never negative.
            if (heightWithSoftButtons <= realHeight)
            {
                return 0;
            }
            else
            {
                return heightWithSoftButtons - realHeight;
            }
        }
    }
}
