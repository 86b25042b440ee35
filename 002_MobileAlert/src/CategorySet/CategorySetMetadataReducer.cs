using System.Collections.Generic;
using Core.Redux;
using MobileAlert.Settings.Actions;

namespace MobileAlert.CategorySet
{
    public class CategorySetMetadataReducer : IReducer<AsyncOperationState<CategorySetMetadata>>
    {
        public AsyncOperationState<CategorySetMetadata> Reduce(AsyncOperationState<CategorySetMetadata> previousState, IAction action)
        {
            if (action is GetCategorySetMetadataStartAction)
            {
                return new AsyncOperationState<CategorySetMetadata>(StatusName.Getting, null, previousState.Value);
            }

            if (action is GetCategorySetMetadataCompleteAction completeAction)
            {
                // A failed fetch keeps the sets already shown.
                return completeAction.StatusName == StatusName.Error
                    ? new AsyncOperationState<CategorySetMetadata>(StatusName.Error, completeAction.Error, previousState.Value)
                    : new AsyncOperationState<CategorySetMetadata>(completeAction.StatusName, null,
                        new CategorySetMetadata(completeAction.CategorySetMetadataItems));
            }

            if (action is SetEmptyCategoryMetadataAction)
            {
                return new AsyncOperationState<CategorySetMetadata>(previousState.StatusName, previousState.Error,
                    new CategorySetMetadata(new List<CategorySetMetadataItem>()));
            }

            // The sets kept at the last start come back as the value, and the status stays as it
            // was, so the first fetch still runs and compares against them.
            if (action is ReadSettingCompleteAction readAction && readAction.Key == "CategorySetMetadata" &&
                readAction.Value is CategorySetMetadata stored && previousState.Value == null)
            {
                return new AsyncOperationState<CategorySetMetadata>(previousState.StatusName, previousState.Error, stored);
            }

            return previousState;
        }
    }
}
