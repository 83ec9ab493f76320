/*
 * Chooses the Android style resource for the current brand and theme, and switches which launcher
 * entry is enabled when the brand changes. Styles come from a fixed table keyed by brand id and
 * theme id joined with an underscore. The static resolver reads the ids saved in Settings, so it
 * works without an instance, while the instance resolver asks the base service for the current
 * brand and theme. Both end in the same lookup, where empty ids fall back and an unknown pair
 * yields 0. Initialize(Context) must run before SwitchToBrand, because enabling and disabling the
 * splash activity aliases goes through the stored application context.
 */
using Android.Content;
using Android.Content.Res;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenleFen.Droid.Services
{
    public class AndroidBrandService : BrandService
    {
        /// <summary>
        /// Keys are "brandId_themeId". Several keys share one style, e.g. solvirio_bol uses the Bol
        /// style.
        /// </summary>
        private static Dictionary<string, int> _themeStyleMapping = new Dictionary<string, int>
        {
            { "fenlefen_default", Resource.Style.AppTheme_FenleFen_Default },
            { "fenlefen_test_default", Resource.Style.AppTheme_FenleFen_Test_Default },
            { "fenlefen_default2", Resource.Style.AppTheme_FenleFen_Default2 },
            { "selrelix_selrelix", Resource.Style.AppTheme_Selrelix_Selrelix },
            { "garbenor_garbenor", Resource.Style.AppTheme_Garbenor_Garbenor },
            { "bol_bol", Resource.Style.AppTheme_Bol_Bol },
            { "fenvozo_fenvozo", Resource.Style.AppTheme_FenvoZo_Fenvozo },
            { "ralnevia_ralnevia", Resource.Style.AppTheme_Ralnevia_Ralnevia },
            { "sylalia_sylalia", Resource.Style.AppTheme_Sylalia_Sylalia },
            { "quanetro_quanetro", Resource.Style.AppTheme_Quanetro_Quanetro },
            { "solvirio_bol", Resource.Style.AppTheme_Bol_Bol },
            { "garvitec_garvitec", Resource.Style.AppTheme_Garvitec_Garvitec },
            { "ixberix_ixberix", Resource.Style.AppTheme_Ixberix_Ixberix },
            { "fenratec_fenratec", Resource.Style.AppTheme_FenraTec_Fenratec },
            { "bradevia_default", Resource.Style.AppTheme_Bradevia_Default },
            { "quavitix_default", Resource.Style.AppTheme_Quavitix_Default },
            { "dordavia_default", Resource.Style.AppTheme_Dordavia_Default },
            { "calnevia_default", Resource.Style.AppTheme_Calnevia_Default },
            { "contour_default", Resource.Style.AppTheme_Contour_default },
            { "nortatia_default", Resource.Style.AppTheme_Nortatia_Default },
            { "almedor_default", Resource.Style.AppTheme_Almedor_default },
            { "alvoto_default", Resource.Style.AppTheme_Alvoto_Default },
            { "mirora_default", Resource.Style.AppTheme_Mirora_Default },
            { "galvazo_default", Resource.Style.AppTheme_Evteren_Default },
            { "zalrezo_default", Resource.Style.AppTheme_Zalrezo_Default },
            { "veltelor_default", Resource.Style.AppTheme_Bg_Default },
            { "teltetro_default", Resource.Style.AppTheme_Teltetro_Default },
            { "norsarix_default", Resource.Style.AppTheme_Norsarix_Default },
            { "wea_default", Resource.Style.AppTheme_Wea_Default },
            { "welrorix_default", Resource.Style.AppTheme_Welrorix_Default },
            { "prilator_default", Resource.Style.AppTheme_Prilator_Default },
            { "pelvaza_default", Resource.Style.AppTheme_Pelvaza_default },
            { "zalnovo_default", Resource.Style.AppTheme_Zalnovo_Default },
            { "belviren_default", Resource.Style.AppTheme_Belviren_default },
            { "lorvenex_default", Resource.Style.AppTheme_LORVENEX_Default },
            { "talbetia_default", Resource.Style.AppTheme_Talbetia_Default },
            { "melnolio_default", Resource.Style.AppTheme_MelnoLio_Default },
            { "torbetra_default", Resource.Style.AppTheme_Torbetra_Default },
            { "norsalor_default", Resource.Style.AppTheme_Norsalor_Default },
            { "fenvania_default", Resource.Style.AppTheme_Fenvania_Default },
            { "scope_default", Resource.Style.AppTheme_Scope_Default },
            { "raltetor_default", Resource.Style.AppTheme_Raltetor_Default },
            { "zenvelio_default", Resource.Style.AppTheme_Zenvelio_Default },
            { "jalvanor_default", Resource.Style.AppTheme_JalvaNor_Default }
        };

        /// <summary>
        /// Null until Initialize(Context) runs; SetEnabledBrandIcon uses it for the PackageManager
        /// and the ComponentName.
        /// </summary>
        private Context _applicationContext;

        public void Initialize(Context applicationContext)
        {
            // The context is stored first, so it is already set while the parameterless Initialize
            // runs.
            _applicationContext = applicationContext;
            Initialize();
        }

        public static int ResolveBrandThemeStyleFromCache()
        {
            var brandId = Settings.SelectedBrandId;
            var themeId = Settings.SelectedThemeId;

            return ResolveBrandThemeStyle(brandId, themeId);
        }

        public int ResolveBrandThemeStyle()
        {
            // A missing brand or theme becomes an empty string, which the lookup below treats as
            // the fallback id.
            var brandId = GetCurrentBrand()?.BrandId ?? string.Empty;
            var themeId = GetCurrentTheme()?.ThemeId ?? string.Empty;

            return ResolveBrandThemeStyle(brandId, themeId);
        }

        private static int ResolveBrandThemeStyle(string brandId, string themeId)
        {
            // An empty brand or theme falls back to "garbenor", which gives the key
            // "garbenor_garbenor".
            if (string.IsNullOrEmpty(brandId))
            {
                brandId = "garbenor";
            }

            if (string.IsNullOrEmpty(themeId))
            {
                themeId = "garbenor";
            }

            // For example, a brand "x" with no theme gives "x_garbenor".
            var resourceId = brandId + "_" + themeId;

            // A pair not in the table, such as "x_garbenor", returns 0 instead of throwing.
            if (!_themeStyleMapping.ContainsKey(resourceId))
            {
                return 0;
            }

            return _themeStyleMapping[resourceId];
        }

        public override Task SwitchToBrand(Brand previousBrand, Brand newBrand)
        {
            // The new brand's launcher alias is enabled before the previous one is disabled, so
            // there is no moment when neither is enabled. newBrand must not be null because its
            // BrandId is read, while a null previousBrand is skipped.
            SetEnabledBrandIcon(brand: newBrand, enabled: true);
            TrySetBrand(newBrand.BrandId, true);
            SetEnabledBrandIcon(brand: previousBrand, enabled: false);
            return Task.CompletedTask;
        }

        private void SetEnabledBrandIcon(Brand brand, bool enabled)
        {
            if (brand == null)
            {
                return;
            }

            var pm = _applicationContext.PackageManager;
            var alias = ResolveSplashActivityName(brand);
            var componentName = new ComponentName(_applicationContext, alias);
            // DontKillApp keeps the running process alive while the component state changes.
            pm.SetComponentEnabledSetting(componentName,
                enabled ? Android.Content.PM.ComponentEnabledState.Enabled : Android.Content.PM.ComponentEnabledState.Disabled,
                Android.Content.PM.ComponentEnableOption.DontKillApp);
        }

        /// <summary>
        /// For a brand "x" the result is "fenlefen.droid.views.splash.SplashActivity_x".
        /// </summary>
        private string ResolveSplashActivityName(Brand brand)
        {
            var alias = "fenlefen.droid.views.splash.SplashActivity";
            // The garbenor brand uses the plain splash activity; every other brand uses an alias
            // with the brand id as suffix, which must exist in the manifest.
            if (brand.BrandId != "garbenor")
            {
                alias += "_" + brand.BrandId;
            }

            return alias;
        }
    }
}
