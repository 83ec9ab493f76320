/*
 * Describes an app brand's identity, endpoint and theme ids; a brand counts as shared whenever it
 * has an office id.
 */
using System.Collections.Generic;

namespace FenleFen.Core.Models
{
	public class Brand
	{
		public string BrandId { get; set; }
		public string Company { get; set; }
		public string AppName { get; set; }
		public string Endpoint { get; set; }
		public string AppIdentifier { get; set; }
		public int? OfficeId { get; set; }
		public List<string> ThemeIds { get; set; }
		public bool IsSharedBrand => OfficeId.HasValue;
	}
}
