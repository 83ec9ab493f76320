/*
 * Describes one folder listing: its id, its parent's id, the upload right and its entries. Each
 * entry shares the DossierFile fields, so IsFolder separates subfolders from files.
 */
using FenleFen.Core.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Dossier
	{
		[JsonProperty("current_folder_id")]
		public string CurrentFolderId { get; set; }

		[JsonProperty("parent_folder_id")]
		public string ParentFolderId { get; set; }

		/// <summary>
		/// A JSON null is skipped, leaving Uploadright false instead of failing to convert into
		/// bool.
		/// </summary>
		[JsonProperty("uploadright", NullValueHandling = NullValueHandling.Ignore)]
		public bool Uploadright { get; set; }

		/// <summary>
		/// Starts empty, and a JSON null keeps that empty list, so callers can iterate without a
		/// null check.
		/// </summary>
		[JsonProperty("folder_content_array", NullValueHandling = NullValueHandling.Ignore)]
		public IList<Content> FolderContent { get; set; } = new List<Content>();

		[JsonObject(MemberSerialization.OptIn)]
		public class Content : DossierFile
		{
			[JsonProperty("visible_name")]
			public string VisibleName { get; set; }

			[JsonProperty("url_enc_name")]
			public string UrlEncodedName { get; set; }

			[JsonProperty("url_dbl_enc_name")]
			public string UrlDoubleEncodedName { get; set; }

			[JsonProperty("size")]
			public string Size { get; set; }

			[JsonProperty("writable")]
			[JsonConverter(typeof(ParseToBooleanConverter))]
			public bool Writable { get; set; }

			[JsonConverter(typeof(UnixDateTimeConverter))]
			[JsonProperty("date")]
			public DateTime? Date { get; set; }

			[JsonProperty("folder_id")]
			public string FolderId { get; set; }

			/// <summary>
			/// Removes every occurrence of the fixed archive suffix from Name for display, not only
			/// a trailing one. Throws if Name is null.
			/// </summary>
			public string Title => Name.Replace(".dossieronline.zip", "");

			/// <summary>
			/// Falls back to a fixed label when Size is null or empty. Otherwise it shows the size
			/// text exactly as received.
			/// </summary>
			public string Detail => string.IsNullOrEmpty(Size) ? "Map" : Size;
		}
	}
}
