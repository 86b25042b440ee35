/*
 * Describes a privacy policy by its URL and version string, mapped to the JSON keys "url" and
 * "version". Both fields take part in equality and hashing. A policy at the same URL but with a
 * new version therefore counts as a different policy.
 */
using System;
using System.Collections.Generic;

namespace MobileAlert.CategorySet
{
    public class CategorySetPrivacyPolicy : IEquatable<CategorySetPrivacyPolicy>
    {
        /// <summary>
        /// Leaves Url and Version null. The JsonProperty attributes let Newtonsoft.Json fill the
        /// private setters.
        /// </summary>
        [System.Obsolete]
        public CategorySetPrivacyPolicy() { }

        public CategorySetPrivacyPolicy(string url, string version)
        {
            Url=url;
            Version=version;
        }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; private set; }

        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as CategorySetPrivacyPolicy);
        }

        public bool Equals(CategorySetPrivacyPolicy other)
        {
            // Both strings are compared ordinally, so version "1.0" and "1.00" are unequal. Two
            // null URLs count as equal.
            return other != null &&
                   Url == other.Url &&
                   Version == other.Version;
        }

        public override int GetHashCode()
        {
            var hashCode = -1919240922;
            // Combines Url and then Version, the same fields Equals checks, so equal policies
            // share a hash.
            hashCode = hashCode * -1541134295 + EqualityComparer<string>.Default.GetHashCode(Url);
            hashCode = hashCode * -1541134295 + EqualityComparer<string>.Default.GetHashCode(Version);
            return hashCode;
        }
        public static bool operator ==(CategorySetPrivacyPolicy item1, CategorySetPrivacyPolicy item2)
        {
            // Null-safe: two null references are equal, and one null against an instance is not.
            return EqualityComparer<CategorySetPrivacyPolicy>.Default.Equals(item1, item2);
        }

        public static bool operator !=(CategorySetPrivacyPolicy item1, CategorySetPrivacyPolicy item2)
        {
            return !(item1 == item2);
        }
    }
}
