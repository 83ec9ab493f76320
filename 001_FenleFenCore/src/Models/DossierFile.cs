/*
 * Base for agreement files, folder entries and archive files. Type, name and document link come
 * from JSON, and IsFolder compares Type with the _Folder member.
 */
using FenleFen.Core.Helpers;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class DossierFile
	{
		[JsonProperty("type")]
		[JsonConverter(typeof(NullableStringEnumConverter))]
		public DossierItemType Type { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("getdoc_uri")]
		public string DocumentUri { get; set; }

		public bool IsFolder => Type == DossierItemType._Folder;
	}
}
