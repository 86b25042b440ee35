/*
 * Holds one category's id, name, icon, icon transformation, display order and private code, with
 * each property mapped to a camel-case JSON key through Newtonsoft.Json attributes. Equality and
 * hashing use only Id and Name. Two categories with different icons, display orders or private
 * codes therefore compare equal and land in the same hash bucket.
 */
using System;
using System.Collections.Generic;

namespace MobileAlert.CategorySet
{
    public class Category : IEquatable<Category>
    {
        /// <summary>
        /// Leaves every property at its default, 0 or null. The JsonProperty attributes let
        /// Newtonsoft.Json assign the private setters.
        /// </summary>
        [System.Obsolete]
        public Category() { }

        public Category(int id, string name, string icon, object iconTransformation, int displayOrder, string privateCode)
        {
            Id=id;
            Name=name;
            Icon=icon;
            IconTransformation=iconTransformation;
            DisplayOrder=displayOrder;
            PrivateCode=privateCode;
        }

        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; private set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; private set; }

        [Newtonsoft.Json.JsonProperty("icon")]
        public string Icon { get; private set; }

        [Newtonsoft.Json.JsonProperty("iconTransformation")]
        public object IconTransformation { get; private set; }

        [Newtonsoft.Json.JsonProperty("displayOrder")]
        public int DisplayOrder { get; private set; }

        /// <summary>
        /// PrivateCode alone is publicly settable. Equals and GetHashCode ignore it, so changing it
        /// leaves an item's hash-set position valid.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("privateCode")]
        public string PrivateCode { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as Category);
        }

        public bool Equals(Category other)
        {
            // A null other gives false. The Name comparison is ordinal and case-sensitive, so
            // "News" and "news" differ.
            return other != null &&
                   Id == other.Id &&
                   Name == other.Name;
        }

        public override int GetHashCode()
        {
            var hashCode = -1919740922;
            // Mixes only the fields Equals compares, so equal categories always hash alike. A null
            // Name contributes 0 through the default comparer.
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        public static bool operator ==(Category category1, Category category2)
        {
            // The default comparer treats two nulls as equal and a single null as unequal.
            // Otherwise it calls Equals(Category).
            return EqualityComparer<Category>.Default.Equals(category1, category2);
        }

        public static bool operator !=(Category category1, Category category2)
        {
            return !(category1 == category2);
        }
    }
}
