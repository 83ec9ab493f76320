/*
 * Describes one file or folder entry of a dossier listing as read from JSON; with OptIn, only
 * members marked JsonProperty are serialized. Writable and Date pass through custom converters,
 * and Title and Detail derive display text.
 */
using System;
using FenleFen.Core.Services.Converters;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class DossierItem : BaseDossierItem
    {
        [JsonProperty("full_path")]
        public string Path { get; set; }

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

        [JsonProperty("date")]
        [JsonConverter(typeof(CustomUnixDateTimeConverter))]
        public DateTime? Date { get; set; }

        [JsonProperty("folder_id")]
        public string FolderId { get; set; }

        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("listdocs_uri")]
        public string ListDocsUri { get; set; }

        /// <summary>
        /// Removes the ".dossieronline.zip" text from Name wherever it occurs, so
        /// "Report.dossieronline.zip" shows as "Report".
        /// </summary>
        public string Title { get => Name.Replace(".dossieronline.zip", ""); }
        /// <summary>
        /// Items with a null or empty Size show "Map" in place of a size.
        /// </summary>
        public string Detail { get => !string.IsNullOrEmpty(Size) ? Size : "Map"; }

        [JsonProperty("company_id")]
        public int? companyId { get; set; }
    }
}
