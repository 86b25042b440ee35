using System;
using System.Linq;
using Core.Redux;
using MobileAlert.Common;
using MobileAlert.Settings;

namespace MobileAlert.CategorySet
{
    /// <summary>
    /// Fetches the category sets for the state's location, culture and tokens, and keeps them in
    /// settings so that the next start shows them again.
    /// </summary>
    public class CategorySetMetadataActionCreator : ICategorySetMetadataActionCreator
    {
        private readonly ICategorySetMetadataProvider categorySetMetadataProvider;
        private readonly ISettingsActionCreator settingsActionCreator;

        public CategorySetMetadataActionCreator(RemoveDemoCategorySetMetadataProvider categorySetMetadataProvider,
            ISettingsActionCreator settingsActionCreator)
        {
            this.categorySetMetadataProvider = categorySetMetadataProvider ?? throw new ArgumentNullException(nameof(categorySetMetadataProvider));
            this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));
        }

        /// <summary>
        /// Ends in Success for the first sets, NoOp when the sets are the ones already held, and
        /// Refreshed when they changed.
        /// </summary>
        public AsyncActionsCreator<IApplicationState> GetMetadata()
        {
            return async (dispatch, getState) =>
            {
                dispatch(new GetCategorySetMetadataStartAction());
                var state = getState();
                try
                {
                    var items = (await categorySetMetadataProvider.GetCategoriesMetadataAsync(state.LocationState.Value,
                        state.DeviceDataState.DeviceCulture, state.PrivateConfigurationStoreState.Tokens)).ToList();
                    var previousItems = state.CategoriesSetMetadata.Value?.Items?.ToList();
                    var statusName = previousItems == null || previousItems.Count == 0 ? StatusName.Success
                        : previousItems.SequenceEqual(items) ? StatusName.NoOp : StatusName.Refreshed;

                    dispatch(new GetCategorySetMetadataCompleteAction(items, statusName));
                    await settingsActionCreator.WriteSetting("CategorySetMetadata", new CategorySetMetadata(items))(dispatch, getState);
                }
                catch (Exception exception)
                {
                    dispatch(new GetCategorySetMetadataCompleteAction(exception));
                }
            };
        }
    }
}
