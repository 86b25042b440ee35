/*
 * Two value types mapped to JSON: Organization holds an id, two names and an OrganizationEndpoints
 * that holds six endpoint strings. The setters are private, so values arrive only through the full
 * constructors or through Newtonsoft.Json, which can fill the [JsonProperty] members on an
 * instance made by the parameterless constructor. Both types define value equality, and their ==
 * and != go through EqualityComparer<T>.Default into the typed Equals.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileAlert.CategorySet
{
	public class Organization : IEquatable<Organization>
    {
		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("secondaryName")]
		public string SecondaryName { get; private set; }

		[JsonProperty("endpoints")]
		public OrganizationEndpoints Endpoints { get; private set; }

		/// <summary>
		/// Leaves every property null; the Obsolete warning steers code toward the four-argument
		/// overload.
		/// </summary>
		[Obsolete("Should not be used by application code. Use the overload with parameters.")]
		public Organization() { }
		public Organization(string id, string name, string secondaryName, OrganizationEndpoints endpoints)
		{ Id = id; Name = name; SecondaryName = secondaryName; Endpoints = endpoints; }

        #region Operators
        public override bool Equals(object obj)
        {
			return Equals(obj as Organization);
        }

		/// <summary>
		/// Endpoints is not compared, so two organizations with the same id and names but different
		/// endpoints count as equal.
		/// </summary>
		public bool Equals(Organization other)
		{
			return other != null &&
				   Id == other.Id &&
				   Name == other.Name &&
				   SecondaryName == other.SecondaryName;
		}

		/// <summary>
		/// Uses only Id and Name, a subset of what Equals checks, so equal organizations always get
		/// equal hashes; a null string adds 0.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = -1919440922;
			hashCode = hashCode * -1221134295 + EqualityComparer<string>.Default.GetHashCode(Id);
			hashCode = hashCode * -1221134295 + EqualityComparer<string>.Default.GetHashCode(Name);
			return hashCode;
		}

		/// <summary>
		/// The default comparer returns true for two nulls and false for exactly one null, and only
		/// otherwise calls Equals(Organization).
		/// </summary>
		public static bool operator ==(Organization org1, Organization org2)
		{
			return EqualityComparer<Organization>.Default.Equals(org1, org2);
		}

		public static bool operator !=(Organization org1, Organization org2)
		{
			return !(org1 == org2);
		}
		#endregion
	}

	public class OrganizationEndpoints : IEquatable<OrganizationEndpoints>
    {
		[JsonProperty("apiMaapp")]
        public string ApiMaapp { get; private set; }

		[JsonProperty("apiPublish")]
        public string ApiPublish { get; private set; }

		[JsonProperty("apiIncidents")]
        public string ApiIncidents { get; private set; }

		[JsonProperty("apiWebhooks")]
        public string ApiWebhooks { get; private set; }

		[JsonProperty("gmOgcWfsIncidents")]
        public string GmOgcWfsIncidents { get; private set; }

		[JsonProperty("gmOgcWfsPublicPortalIncidents")]
        public string GmOgcWfsPublicPortalIncidents { get; private set; }

		[Obsolete("Should not be used by application code. Use the overload with parameters.")]
		public OrganizationEndpoints() { }
		public OrganizationEndpoints(string apiMaapp, string apiPublish, string apiIncidents, string apiWebhooks, 
									 string gmOgcWfsIncidents, string gmOgcWfsPublicPortalIncidents)
		{
			ApiMaapp = apiMaapp;
			ApiPublish = apiPublish;
			ApiIncidents = apiIncidents;
			ApiWebhooks = apiWebhooks;
			GmOgcWfsIncidents = gmOgcWfsIncidents;
			GmOgcWfsPublicPortalIncidents = gmOgcWfsPublicPortalIncidents;
		}

		#region Operators
		public override bool Equals(object obj)
        {
            return Equals(obj as OrganizationEndpoints);
        }

        /// <summary>
        /// All six strings take part here, compared with ordinal string equality.
        /// </summary>
        public bool Equals(OrganizationEndpoints other)
        {
            return other != null &&
                   ApiMaapp == other.ApiMaapp &&
                   ApiPublish == other.ApiPublish &&
                   ApiIncidents == other.ApiIncidents &&
                   ApiWebhooks == other.ApiWebhooks &&
                   GmOgcWfsIncidents == other.GmOgcWfsIncidents &&
                   GmOgcWfsPublicPortalIncidents == other.GmOgcWfsPublicPortalIncidents;
        }

        public override int GetHashCode()
        {
            // Null fields interpolate as empty text and there are no separators, so ApiMaapp "ab"
            // with ApiPublish "" hashes like "a" with "b", while Equals still tells them apart.
            var hashCode = $"{ApiMaapp}{ApiPublish}{ApiIncidents}{ApiWebhooks}{GmOgcWfsIncidents}{GmOgcWfsPublicPortalIncidents}";
			// unchecked lets the constant product wrap instead of failing to compile as an
			// overflowing constant; it only offsets the string hash.
			return unchecked(-1919440922 * -1231134295) + hashCode.GetHashCode();
        }

		public static bool operator ==(OrganizationEndpoints org1, OrganizationEndpoints org2)
		{
			return EqualityComparer<OrganizationEndpoints>.Default.Equals(org1, org2);
		}

		public static bool operator !=(OrganizationEndpoints org1, OrganizationEndpoints org2)
		{
			return !(org1 == org2);
		}
		#endregion
	}
}
