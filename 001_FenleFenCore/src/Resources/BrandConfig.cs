/*
 * Holds the brand and theme ids used as defaults; both constants have the same value.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Theme = FenleFen.Core.Models.Theme;

namespace FenleFen.Core.Resources
{
	public class BrandConfig
	{
		public const string Default_BrandId = "vismaeshare";
		public const string Default_ThemeId = "vismaeshare";
	}
}
