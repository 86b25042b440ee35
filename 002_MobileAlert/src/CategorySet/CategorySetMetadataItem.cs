/*
 * Holds one category set as Newtonsoft.Json fills it from the backend's reply, and gives it value
 * equality. Equality compares id, version, customer name, private code, privacy policy,
 * organization and the category lists. The hash uses only id and version. Since equal items always
 * share those two, Equals and GetHashCode stay consistent for dictionaries and sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// One category set as the backend serves it.
    /// </summary>
    public class CategorySetMetadataItem : IEquatable<CategorySetMetadataItem>
    {
        [System.Obsolete]
        public CategorySetMetadataItem() { }

        /// <summary>
        /// Private code and organization are not set here and stay null; only deserialization fills
        /// them.
        /// </summary>
        public CategorySetMetadataItem(int id, string version, List<Category> categories, int customerId, string customerName, CategorySetPrivacyPolicy privacyPolicy)
        {
            Id = id;
            Version = version;
            Categories = categories;
            CustomerId = customerId;
            CustomerName = customerName;
            PrivacyPolicy = privacyPolicy;
        }

        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; private set; }

        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; private set; }

        [Newtonsoft.Json.JsonProperty("categories")]
        public List<Category> Categories { get; private set; }

        [Newtonsoft.Json.JsonProperty("customerId")]
        public int CustomerId { get; private set; }

        [Newtonsoft.Json.JsonProperty("customerName")]
        public string CustomerName { get; private set; }

        [Newtonsoft.Json.JsonProperty("privacyPolicy")]
        public CategorySetPrivacyPolicy PrivacyPolicy { get; private set; }

        [Newtonsoft.Json.JsonProperty("privateCode")]
        public string PrivateCode { get; private set; }

        [Newtonsoft.Json.JsonProperty("organization")]
        public Organization Organization { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as CategorySetMetadataItem);
        }

        public bool Equals(CategorySetMetadataItem other)
        {
            // CustomerId is not compared, so two items differing only there are equal. A null
            // category list counts as empty, and categories must match one for one in the same
            // order.
            return other != null &&
                   Id == other.Id &&
                   Version == other.Version &&
                   CustomerName == other.CustomerName &&
                   PrivateCode == other.PrivateCode &&
                   PrivacyPolicy == other.PrivacyPolicy &&
                   Organization == other.Organization &&
                   (Categories ?? new List<Category>()).SequenceEqual(other.Categories ?? new List<Category>());
        }

        public override int GetHashCode()
        {
            // Items that differ only outside id and version get the same hash, which is allowed
            // since Equals still tells them apart.
            var hashCode = -1919740923;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Version);
            return hashCode;
        }

        public static bool operator ==(CategorySetMetadataItem item1, CategorySetMetadataItem item2)
        {
            // The default comparer treats two nulls as equal and one null as unequal, checking
            // null by reference, so the other != null test in Equals does not loop back here
            // without end.
            return EqualityComparer<CategorySetMetadataItem>.Default.Equals(item1, item2);
        }

        public static bool operator !=(CategorySetMetadataItem item1, CategorySetMetadataItem item2)
        {
            return !(item1 == item2);
        }
    }
}
