/*
 * Dossier item fields read from JSON; a type string the enum converter cannot read leaves Type as
 * it was.
 */
using FenleFen.Core.Services.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FenleFen.Core.Models
{
	public class BaseDossierItem
	{
		[JsonProperty("type")]
		[JsonConverter(typeof(NullableStringEnumConverter))]
		public DossierItemType Type { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("getdoc_uri")]
		public string DocumentUri { get; set; }

		public DossierItem AsDossierItem()
		{
			DossierItem item = this as DossierItem;
			// An instance that already is a DossierItem is returned as is; any other gets a new
			// DossierItem with name, type and document uri copied.
			if (!(this is DossierItem))
			{
				item = new DossierItem();
				item.Name = Name;
				item.Type = Type;
				item.DocumentUri = DocumentUri;
			}

			return item;
		}
	}
}
