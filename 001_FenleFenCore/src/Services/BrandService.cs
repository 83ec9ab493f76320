using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Core.Models;
using Newtonsoft.Json;

namespace FenleFen.Core.Services
{
	/// <summary>
	/// The brands this build knows, read from the embedded brands.json. The chosen brand and theme
	/// are kept in the settings; what a switch does on the device is up to the platform class.
	/// Abstract, so the "Service" scan in App.Initialize never registers it over the platform one.
	/// </summary>
	public abstract class BrandService : IBrandService
	{
		class BrandsFile
		{
			public List<Brand> Brands { get; set; } = new List<Brand>();
			public List<Theme> Themes { get; set; } = new List<Theme>();
		}

		BrandsFile data;

		BrandsFile Data => data ?? (data = Read());

		/// <summary>
		/// Reads the brands file. Without this call it is read on first use.
		/// </summary>
		protected void Initialize()
		{
			data = Read();
		}

		static BrandsFile Read()
		{
			var assembly = typeof(BrandService).Assembly;
			var name = assembly.GetManifestResourceNames().Single(n => n.EndsWith("brands.json"));
			using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
			{
				return JsonConvert.DeserializeObject<BrandsFile>(reader.ReadToEnd());
			}
		}

		/// <summary>
		/// The selected brand, or the brand of this build when none is selected.
		/// </summary>
		public Brand GetCurrentBrand() => ResolveBrand(Helpers.Settings.SelectedBrandId, Settings.BrandCode);

		/// <summary>
		/// The selected theme when the current brand has it, else the brand's first theme.
		/// </summary>
		public Theme GetCurrentTheme()
		{
			var themeIds = GetCurrentBrand()?.ThemeIds ?? new List<string>();
			var themeId = themeIds.Contains(Helpers.Settings.SelectedThemeId) ? Helpers.Settings.SelectedThemeId : themeIds.FirstOrDefault();
			return Data.Themes.FirstOrDefault(t => t.ThemeId == themeId);
		}

		/// <summary>
		/// An unknown brand id changes nothing. The reset picks the brand's first theme.
		/// </summary>
		public void TrySetBrand(string brandId, bool resetToDefaultTheme = true)
		{
			var brand = ResolveBrand(brandId);
			if (brand == null)
			{
				return;
			}

			Helpers.Settings.SelectedBrandId = brand.BrandId;
			if (resetToDefaultTheme)
			{
				Helpers.Settings.SelectedThemeId = brand.ThemeIds.FirstOrDefault();
			}
		}

		/// <summary>
		/// A theme the current brand doesn't have changes nothing.
		/// </summary>
		public void TrySetTheme(string themeId)
		{
			if (GetCurrentBrand()?.ThemeIds.Contains(themeId) == true)
			{
				Helpers.Settings.SelectedThemeId = themeId;
			}
		}

		/// <summary>
		/// Only the stored path is known here, so cacheOnly makes no difference. No stored path gives
		/// a failed result.
		/// </summary>
		public Task<Result<string>> GetHeaderImagePath(bool cacheOnly = true)
		{
			var path = Helpers.Settings.HeaderImagePath;
			return Task.FromResult(string.IsNullOrEmpty(path)
				? Result<string>.FailedResult("Geen kopafbeelding beschikbaar")
				: Result<string>.SuccessResult(path));
		}

		/// <summary>
		/// Null when neither id is a known brand.
		/// </summary>
		public Brand ResolveBrand(string brandId, string fallBackBrandId = null)
			=> Data.Brands.FirstOrDefault(b => b.BrandId == brandId) ?? Data.Brands.FirstOrDefault(b => b.BrandId == fallBackBrandId);

		public Brand ResolveBrand(int officeId) => Data.Brands.FirstOrDefault(b => b.OfficeId == officeId);

		public List<Brand> GetBrands(bool onlySharedBrands = true) => Data.Brands.Where(b => b.IsSharedBrand || !onlySharedBrands).ToList();

		public Task SwitchToBrand(int officeId) => SwitchTo(ResolveBrand(officeId));

		public Task SwitchToBrand(string brandId) => SwitchTo(ResolveBrand(brandId));

		/// <summary>
		/// The default brand is the brand of this build.
		/// </summary>
		public Task SwitchToDefaultBrand() => SwitchTo(ResolveBrand(Settings.BrandCode));

		/// <summary>
		/// Does the switch on the device; the platform class also stores the new brand with
		/// TrySetBrand.
		/// </summary>
		public abstract Task SwitchToBrand(Brand previousBrand, Brand newBrand);

		/// <summary>
		/// An unknown brand or the current one is no switch: the Android class would otherwise turn
		/// off the launcher entry it has just turned on.
		/// </summary>
		Task SwitchTo(Brand newBrand)
		{
			var current = GetCurrentBrand();
			if (newBrand == null || newBrand.BrandId == current?.BrandId)
			{
				return Task.CompletedTask;
			}

			return SwitchToBrand(current, newBrand);
		}

		/// <summary>
		/// A custom endpoint comes first, then the brand's, then the built-in address.
		/// </summary>
		public string GetEndpoint() => Helpers.Settings.CustomEndpoint ?? GetCurrentBrand()?.Endpoint ?? Settings.ApiBaseUrl;
	}
}
