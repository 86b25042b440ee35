/*
 * Action dispatched when a category set metadata fetch ends. On success it carries the items and a
 * status, and on failure it carries the exception with an Error status.
 */
using System;
using System.Collections.Generic;
using Core.Redux;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Create action on categories set metadata fetch complete.
    /// </summary>
    public class GetCategorySetMetadataCompleteAction : IAction
    {
        public StatusName StatusName { get; private set; } 

        public IEnumerable<CategorySetMetadataItem> CategorySetMetadataItems { get; private set; }

        public Exception Error { get; private set; }

        public GetCategorySetMetadataCompleteAction(IEnumerable<CategorySetMetadataItem> categoriesSetMetadataItems, StatusName statusName = StatusName.Success)
        {
            StatusName = statusName;
            // A null item list is rejected here, and Error stays null on this path.
            CategorySetMetadataItems = categoriesSetMetadataItems ?? throw new ArgumentNullException(nameof(categoriesSetMetadataItems));
        }

        public GetCategorySetMetadataCompleteAction(Exception exception)
        {
            StatusName = StatusName.Error;
            Error = exception;
            // An empty list rather than null, so consumers can enumerate the items after a failure
            // without a null check.
            CategorySetMetadataItems = new List<CategorySetMetadataItem>();
        }
    }
}
