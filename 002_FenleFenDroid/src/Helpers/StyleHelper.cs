/*
 * Tints menu item icons with the app's orange button color through one shared, lazily created
 * instance, which reads that color from the context handed to Init, so Init must run before any
 * tinting.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace FenleFen.Droid.Helpers
{
    public class StyleHelper
    {
        Context _context;
        static StyleHelper _instance;
        public static StyleHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StyleHelper();
                }
                return _instance;
            }
        }

        public void Init(Context context)
        {
            _context = context;
        }

        public void TintAllIconsOnMenu(IMenu menu)
        {
            if (menu != null)
            {
                // A null menu does nothing, and items that are null or have no icon are skipped.
                for (int i = 0; i < menu.Size(); i++)
                {
                    IMenuItem menuItem = menu.GetItem(i);
                    if (menuItem != null && menuItem.Icon != null)
                    {
                        // SrcAtop paints the color only where the icon is drawn, so its shape and
                        // transparency stay.
                        menuItem.Icon.SetColorFilter(new Color(_context.GetColor(Resource.Color.orange_button)), PorterDuff.Mode.SrcAtop);
                    }
                }
            }
        }
    }
}
