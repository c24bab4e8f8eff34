/*
 * Turns JSON text into an object of the caller's chosen type, using Json.NET.
 */
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery.Common
{
    public static class JSONHelper
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
