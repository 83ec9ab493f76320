/*
 * Contract for choosing the active brand and theme, resolving a brand by string id with an
 * optional fallback id or by office number, listing brands, fetching the header image path through
 * a Result wrapper, and returning an endpoint string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Models;

namespace FenleFen.Core.Services
{
	public interface IBrandService
	{
		void TrySetBrand(string brandId, bool resetToDefaultTheme = true);
		void TrySetTheme(string themeId);

		Brand GetCurrentBrand();
		Theme GetCurrentTheme();

		Task<Result<string>> GetHeaderImagePath(bool cacheOnly = true);
		Brand ResolveBrand(string brandId, string fallBackBrandId = null);
		Brand ResolveBrand(int officeId);
		List<Brand> GetBrands(bool onlySharedBrands = true);
		Task SwitchToBrand(int officeId);
		Task SwitchToBrand(string brandId);
		Task SwitchToDefaultBrand();

		string GetEndpoint();
	}
}
