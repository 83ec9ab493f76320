using Android.App;
using FenleFen.Core.Services;
using MvvmCross.Platform;

namespace FenleFen.Droid.Helpers
{
    /// <summary>
    /// Switches the app to the brand of the signed-in office; no brand means the default brand.
    /// </summary>
    public class BrandSwitcher
    {
        public BrandSwitcher(Application application)
        {
        }

        public void SwitchBrand(string brandId)
        {
            var brandService = Mvx.IoCProvider.Resolve<IBrandService>();
            if (brandId == null)
                brandService.SwitchToDefaultBrand();
            else
                brandService.SwitchToBrand(brandId);
        }
    }
}
