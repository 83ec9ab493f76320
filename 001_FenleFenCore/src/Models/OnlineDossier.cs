/*
 * An API result holding a dossier's file entries and its metadata pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace FenleFen.Core.Models
{
    public class OnlineDossier : ApiResult
    {
        [JsonProperty("files")]
        public List<BaseDossierItem> Files { get; set; }

        [JsonProperty("metadata")]
        public List<DossierMetaData> MetaData { get; set; }

        /// <summary>
        /// Builds a new list on each read, leaving out hidden pairs; a null MetaData gives an empty
        /// list.
        /// </summary>
        [JsonIgnore]
        public List<DossierMetaData> VisibleMetaData { get => MetaData == null ? new List<DossierMetaData>() :  new List<DossierMetaData>(MetaData.Where(m => !m.IsHidden)); }
    }
}
