/*
 * Records whether the EULA and the privacy policy were accepted, and which version of each, so
 * that an acceptance is tied to a specific document version.
 */
using Newtonsoft.Json;
using System;

namespace MobileAlert.Eula
{
    public class EulaState
    {
        /// <summary>
        /// The JsonProperty names fix the serialized keys, so renaming a C# property does not
        /// change stored keys, and Json.NET can fill the private setters through these attributes.
        /// </summary>
        [JsonProperty("IsEulaAccepted")]
        public bool IsEulaAccepted { get; private set; }

        [JsonProperty("EulaVersion")]
        public string EulaVersion { get; private set; }

        [JsonProperty("PrivacyPolicyVersion")]
        public string PrivacyPolicyVersion { get; private set; }

        [JsonProperty("IsPrivacyPolicyAccepted")]
        public bool IsPrivacyPolicyAccepted { get; private set; }

        [Obsolete]
        public EulaState()
        { }

        public EulaState(bool isEulaAccepted, string eulaVersion, string privacyPolicyVersion, bool isPrivacyPolicyAccepted)
        {
            IsEulaAccepted = isEulaAccepted;
            EulaVersion = eulaVersion;
            PrivacyPolicyVersion = privacyPolicyVersion;
            IsPrivacyPolicyAccepted = isPrivacyPolicyAccepted;
        }
    }
}
