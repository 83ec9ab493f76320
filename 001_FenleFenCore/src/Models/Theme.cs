/*
 * Holds a theme's id with its primary and accent colour values.
 */
namespace FenleFen.Core.Models
{
	public class Theme
	{
		public string ThemeId { get; set; }
		public string PrimaryColor { get; set; }
		public string AccentColor { get; set; }
	}
}
