/*
 * Maps one news article from JSON with snake_case keys onto mostly raw string properties. Several
 * fields are typed as object and hold whatever JSON value arrives, so callers must check their
 * runtime type before use.
 */
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class NewsArticle
	{
		[JsonProperty("article_id")]
		public string article_id { get; set; }

		[JsonProperty("office_id")]
		public string office_id { get; set; }

		[JsonProperty("suboffice_id")]
		public object suboffice_id { get; set; }

		[JsonProperty("branche_only")]
		public string branche_only { get; set; }

		[JsonProperty("image")]
		public string image { get; set; }

		[JsonProperty("image_type")]
		public string image_type { get; set; }

		/// <summary>
		/// Appends the raw image value to a fixed base path without encoding it. A null image
		/// yields the base path alone, ending in a slash.
		/// </summary>
		public string FullImagePath => $"https://www.newsportal.example/general_data/news_images/{this.image}";

		/// <summary>
		/// The publication date is parsed so the layouts can format it; the other dates are kept
		/// as raw strings.
		/// </summary>
		[JsonProperty("publication_date")]
		public System.DateTime publication_date { get; set; }

		[JsonProperty("change_date")]
		public string change_date { get; set; }

		[JsonProperty("change_author")]
		public string change_author { get; set; }

		/// <summary>
		/// The eaauthor_id key is exposed under the property name author.
		/// </summary>
		[JsonProperty("eaauthor_id")]
		public string author { get; set; }
		
		/// <summary>
		/// A JSON null leaves source unchanged, and a null source is left out when writing.
		/// </summary>
		[JsonProperty("source", NullValueHandling = NullValueHandling.Ignore)]
		public string source { get; set; }

		[JsonProperty("fiscanet_id")]
		public string fiscanet_id { get; set; }

		[JsonProperty("sticky_from")]
		public object sticky_from { get; set; }

		[JsonProperty("sticky_to")]
		public object sticky_to { get; set; }

		[JsonProperty("order_publication_date")]
		public string order_publication_date { get; set; }

		[JsonProperty("blacklist")]
		public object blacklist { get; set; }

		[JsonProperty("title")]
		public string title { get; set; }

		[JsonProperty("introduction")]
		public string Introduction { get; set; }

		[JsonProperty("content")]
		public string Content { get; set; }

		[JsonProperty("office_name")]
		public string office_name { get; set; }

		[JsonProperty("branche_category")]
		public string branche_category { get; set; }

		[JsonProperty("news_source")]
		public string news_source { get; set; }

		[JsonProperty("category_id")]
		public string category_id { get; set; }
	}
}
