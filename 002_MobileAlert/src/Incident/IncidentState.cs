/*
 * Snapshot of the report in progress, with every value given to the constructor. Any change
 * therefore means building a new instance with the other values copied over.
 */
using System.Collections.Generic;
using Core.Location;
using MobileAlert.CategorySet;

namespace MobileAlert.Incident
{
    /// <summary>
    /// The report being put together, before it is sent.
    /// </summary>
    public class IncidentState
    {
        public GeoLocation Location { get; private set; }
        public string Comment { get; private set; }
        /// <summary>
        /// The list passed in is stored as is, so whoever still holds it can change the paths this
        /// state reports.
        /// </summary>
        public IList<string> PhotoPaths { get; private set; }
        public Category Category { get; private set; }
        public string CategoriesMetadataVersion { get; private set; }
        public int? CategorySetId { get; private set; }
        /// <summary>
        /// The pending sub-status type is nested in PostIncidentPendingAction, while the error
        /// sub-status is a type of its own; both are kept side by side.
        /// </summary>
        public PostIncidentPendingAction.PostIncidentSubStatus PostIncidentSubStatus { get; private set; }
        public PostIncidentErrorSubStatus PostIncidentErrorSubStatus { get; private set; }

        public IncidentState(GeoLocation location, string comment, IList<string> photoPaths, Category category,
            string categoriesMetadataVersion, int? categorySetId,
            PostIncidentPendingAction.PostIncidentSubStatus postIncidentSubStatus,
            PostIncidentErrorSubStatus postIncidentErrorSubStatus)
        {
            Location = location;
            Comment = comment;
            PhotoPaths = photoPaths;
            Category = category;
            CategoriesMetadataVersion = categoriesMetadataVersion;
            CategorySetId = categorySetId;
            PostIncidentSubStatus = postIncidentSubStatus;
            PostIncidentErrorSubStatus = postIncidentErrorSubStatus;
        }
    }
}
