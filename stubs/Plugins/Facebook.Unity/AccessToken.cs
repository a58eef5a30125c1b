// Stand-in for the Facebook SDK's AccessToken: the session of the user signed in by FB's login
// (user id and granted permissions); null when signed out.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, List<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.AsReadOnly();
        }
    }
}
