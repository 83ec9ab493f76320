/*
 * Shows the dashboard and, in unbranded builds, lets the view model switch the app's brand from
 * server data. On resume the fragment creates one BrandSwitcher and hands SwitchBrand to the view
 * model. SwitchBrand takes an office id out of the logo URL, looks it up among the brands in the
 * build-config.json asset, and passes the matching brand name on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;
using Newtonsoft.Json;
using FenleFen.Droid.Helpers;
using Android.OS;
using FenleFen.Core;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.DashboardFragment")]
    public class DashboardFragment : BaseFragment<DashboardViewModel> {
        private BrandSwitcher _brandSwitcher;
        protected override int FragmentId => Resource.Layout.fragment_dashboard;

        public override void OnResume() {
            base.OnResume();

            if (Settings.IsUnbranded) {
                _brandSwitcher = _brandSwitcher ?? new BrandSwitcher(Activity.Application);
                ViewModel.SwitchBrandAction = SwitchBrand;
            }
        }

        private void SwitchBrand(Core.Models.BasicInfo basicInfo) {
            if (Settings.IsBranded)
                return;

            var officeID = GetOfficeID(basicInfo);
            if (officeID == null)
                return;

            // Brands are matched by office id compared as text. An id listed twice makes
            // SingleOrDefault throw, and no match passes null to the switcher.
            var brand = GetBrandsFromBuildConfig().SingleOrDefault(b => b.officeid.ToString() == officeID);
            _brandSwitcher.SwitchBrand(brand?.brand);
        }

        private static string GetOfficeID(Core.Models.BasicInfo basicInfo) {
            if (Uri.TryCreate(basicInfo.LogoLocation, UriKind.RelativeOrAbsolute, out Uri url))
                return GetFirstIntegerSegment(url);

            return null;
        }

        private static string GetFirstIntegerSegment(Uri logoLocation) {
            // Example: segments "/", "logos/", "123/", "logo.png" become "", "logos", "123",
            // "logo.png" after trimming. "123" is the first that parses, so it is returned. No
            // numeric segment gives null.
            return logoLocation.Segments.Select(s => s.TrimEnd('/')).FirstOrDefault(s => Int32.TryParse(s, out Int32 _));
        }

        private IEnumerable<Brand> GetBrandsFromBuildConfig() {
            // Only entries that carry an office id are kept.
            using (Stream jsonStream = Activity.Assets.Open("build-config.json"))
            using (StreamReader str = new StreamReader(jsonStream))
                return JsonConvert.DeserializeObject<List<Brand>>(str.ReadToEnd()).Where(b => b.officeid.HasValue);
        }
    }
}
