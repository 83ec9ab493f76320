/*
 * A list of contacts that also carries the error, message and success strings of IApiResult; each
 * is left out of written JSON when null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class ContactList : List<Contact>, IApiResult
    {
        [JsonProperty("error", NullValueHandling=NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }
        [JsonProperty("message", NullValueHandling=NullValueHandling.Ignore)]
        public string Message { get; set; }
        [JsonProperty("success", NullValueHandling=NullValueHandling.Ignore)]
        public string SuccessMessage { get; set; }
    }
}
