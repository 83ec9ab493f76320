/*
 * A metadata key/value pair shown as a property row, with Key as title and Value as subtitle.
 */
using System;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class DossierMetaData : IPropertyItem
    {
        public string Key { get; set; }
        public string Value { get; set; }

        [JsonIgnore]
        public string Title { get => Key; }

        [JsonIgnore]
        public string SubTitle { get => Value; }

        /// <summary>
        /// Matches one key ignoring case; a null Key is never hidden.
        /// </summary>
        [JsonIgnore]
        public bool IsHidden { get => Key?.ToLower() == "accorderingsrapport";  }
    }
}
