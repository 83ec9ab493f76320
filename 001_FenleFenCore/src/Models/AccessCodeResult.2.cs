using FenleFen.Core.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenleFen.Core.Models
{	
}
