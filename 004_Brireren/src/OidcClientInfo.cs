/*
 * Describes an OpenID Connect client: its id, secret, authority and requested scopes. The scope
 * string and redirect address are computed on each read from the other values.
 */
using System.Collections.Generic;

namespace Brireren
{
    public class OidcClientInfo
    {
        private const string DefaultScope = "openid profile email offline_access";

        public string ClientId { get; set; }

        /// <summary>
        /// Appends each extra scope after the fixed defaults, separated by spaces. For example,
        /// Scopes ["api"] gives "openid profile email offline_access api". Duplicates are kept.
        /// </summary>
        public string Scope
        {
            get
            {
                var scopes = DefaultScope;

                foreach (var scope in Scopes)
                {
                    scopes += $" {scope}";
                }

                return scopes;
            }
        }

        public List<string> Scopes { get; } = new List<string>();

        public string ClientSecret { get; set; }

        public string RedirectUri
        {
            get
            {
                // Calling ToLower on the id means a null ClientId throws when this property is
                // read.
                return $"http://localhost/{ClientId.ToLower()}";
            }
        }

        public string Authority { get; set; } = "https://authentication.eltara.example";
    }
}
