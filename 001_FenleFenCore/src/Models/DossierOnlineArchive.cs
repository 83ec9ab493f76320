/*
 * Describes an archive's contents as key/value metadata pairs plus a list of files, both read from
 * JSON.
 */
using FenleFen.Core.Helpers;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DossierOnlineArchive
	{
		/// <summary>
		/// Both arrays start empty, and a JSON null keeps them empty, so loops over them need no
		/// null check.
		/// </summary>
		[JsonProperty("metadata", NullValueHandling = NullValueHandling.Ignore)]
		public Data[] Metadata { get; set; } = new Data[0];

		[JsonProperty("files", NullValueHandling = NullValueHandling.Ignore)]
		public File[] Files { get; set; } = new File[0];

		[JsonObject(MemberSerialization.OptIn)]
		public class Data
		{
			[JsonProperty("key")]
			public string Key { get; set; }

			[JsonProperty("value")]
			public string Value { get; set; }
		}

		[JsonObject(MemberSerialization.OptIn)]
		public class File : DossierFile
		{
			[JsonConverter(typeof(ParseToBooleanConverter))]
			[JsonProperty("comment")]
			public bool Comment { get; set; }

			[JsonProperty("dossieronline")]
			public string DossierOnline { get; set; }

			[JsonProperty("ea_id")]
			public int EaId { get; set; }

			[JsonProperty("specialtype")]
			public string Specialtype { get; set; }

			public string Title => Name;

			public string Detail => null;

			/// <summary>
			/// Gives the lower-cased extension with its dot, so "Scan.PDF" gives ".pdf". A name
			/// with no extension gives an empty string. A null Name makes GetExtension return null,
			/// and ToLower then throws.
			/// </summary>
			public string Extension => System.IO.Path.GetExtension(Name).ToLower();
		}
	}
}
