/*
 * Describes an upload target folder with its id, name, parent folders and company id, plus a list
 * type for API responses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class DossierUploadFolder : ApiResult
    {
        [JsonProperty("id")]
        public string FolderId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("parent_folders")]
        public List<string> ParentFolders { get; set; }
        [JsonProperty("company_id")]
        public int CompanyId { get; set; }
    }

    /// <summary>
    /// Holds the folder list together with the IApiResult error, message and success strings, each
    /// dropped from written JSON when null.
    /// </summary>
    public class DossierUploadFolderListApiResult : List<DossierUploadFolder>, IApiResult
    {
        [JsonProperty("error", NullValueHandling=NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }
        [JsonProperty("message", NullValueHandling=NullValueHandling.Ignore)]
        public string Message { get; set; }
        [JsonProperty("success", NullValueHandling=NullValueHandling.Ignore)]
        public string SuccessMessage { get; set; }
    }
}
