// Stand-in for the FacebookClient class of the Facebook C# SDK (here in namespace Facebook235),
// which no package registry reachable here serves. It declares only the members the gallery
// calls; they are not implemented.
using System;

namespace Facebook235
{
    public class FacebookClient
    {
        public FacebookClient()
        {
        }

        public string SerializeJson(object value)
        {
            throw new NotImplementedException();
        }

        public Uri GetLoginUrl(object parameters)
        {
            throw new NotImplementedException();
        }
    }
}
