// Stand-in for the FacebookClient class of the Facebook C# SDK (namespace Facebook),
// which no package registry reachable here serves. It holds only the members the gallery calls.
// The sign-in dialog it points at is the one of the example's stand-in service
// (stubs/Services), whose address is the appSetting "FacebookDialogUrl".
using System;
using System.Configuration;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Facebook
{
    public class FacebookClient
    {
        public FacebookClient()
        {
        }

        /// <summary>
        /// The value as JSON.
        /// </summary>
        public string SerializeJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The address of the sign-in dialog with each property of parameters as a query value.
        /// </summary>
        public Uri GetLoginUrl(object parameters)
        {
            StringBuilder url = new StringBuilder(ConfigurationManager.AppSettings["FacebookDialogUrl"]);
            foreach (PropertyInfo property in parameters.GetType().GetProperties())
            {
                url.Append(url.ToString().Contains("?") ? "&" : "?");
                url.Append(property.Name).Append('=').Append(Uri.EscapeDataString(Convert.ToString(property.GetValue(parameters, null))));
            }
            return new Uri(url.ToString());
        }
    }
}
