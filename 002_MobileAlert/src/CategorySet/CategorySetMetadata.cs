using System.Collections.Generic;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// The category sets that serve the current place.
    /// </summary>
    public class CategorySetMetadata
    {
        [Newtonsoft.Json.JsonProperty("items")]
        public IEnumerable<CategorySetMetadataItem> Items { get; private set; }

        [System.Obsolete]
        public CategorySetMetadata() { }

        public CategorySetMetadata(IEnumerable<CategorySetMetadataItem> items)
        {
            Items = items;
        }
    }
}
