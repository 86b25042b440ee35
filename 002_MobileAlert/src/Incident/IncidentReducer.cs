/*
 * Keeps the state of the incident being reported, held inside an async-operation wrapper with a
 * status, an error and a value. Each action type has its own branch: data actions rebuild only the
 * inner IncidentState, while posting actions change the outer status and error. Every changed
 * branch first builds a new IncidentState with Builder and then builds a new wrapper holding it.
 * Unknown actions pass through unchanged. A post is expected to run start, then pending steps,
 * then complete, and a clear resets everything.
 */
using BuilderImmutableObject;
using Core.Redux;
using Core.Location;
using MobileAlert.CategorySet;
using MobileAlert.Comment;
using MobileAlert.Locations;
using MobileAlert.Photo;
using Serilog;

namespace MobileAlert.Incident
{
    public class IncidentReducer : IReducer<AsyncOperationState<IncidentState>>
    {
        public AsyncOperationState<IncidentState> Reduce(AsyncOperationState<IncidentState> previousState, IAction action)
        {
            if (action is SetIncidentLocationAction setIncidentLocationAction)
            {
                Log.Information("Setting location in reducer {0}", setIncidentLocationAction.Location);

                var location = Builder.Set(setIncidentLocationAction.Location, v => v.Speed, setIncidentLocationAction.Location.Speed)
                                      .Build();

                // The location goes into the incident first and then the incident into the
                // wrapper, so the outer StatusName and Error stay as they were.
                var incidentState = Builder.Set(previousState.Value, x => x.Location, location)
                                           .Build();

                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }


            if (action is SetIncidentPhotosAction setIncidentPhotoAction)
            {
                // The action's PhotoPath value replaces PhotoPaths as a whole, and nothing is
                // added to earlier paths.
                var incidentState = Builder.Set(previousState.Value, v => v.PhotoPaths, setIncidentPhotoAction.PhotoPath)
                                           .Build();

                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }

            if (action is SetIncidentCommentAction setIncidentCommentAction)
            {
                var incidentState = Builder.Set(previousState.Value, v => v.Comment, setIncidentCommentAction.Comment)
                                           .Build();

                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }

            if (action is SetIncidentCategoryAction setIncidentCategoryAction)
            {
                // Category and CategoriesMetadataVersion are set in one build, so the stored
                // category always carries the version of the category data it was picked from.
                var incidentState = Builder.Set(previousState.Value, v => v.Category, setIncidentCategoryAction.Category)
                                           .Set(v => v.CategoriesMetadataVersion, setIncidentCategoryAction.CurrentCategoriesVersion)
                                           .Build();

                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }

            if (action is SetIncidentCategorySetIdAction setIncidentCategorySetIdAction)
            {
                var incidentState = Builder.Set(previousState.Value, v => v.CategorySetId, setIncidentCategorySetIdAction.CategorySetId)
                                           .Build();

                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }

            if (action is PostIncidentStartAction)
            {
                // Only the outer status changes here, so an Error left from an earlier post stays
                // in place until the complete action overwrites it.
                return Builder.Set(previousState, i => i.StatusName, StatusName.Getting)
                              .Build();
            }

            if (action is PostIncidentCompleteAction postIncidentCompleteAction)
            {
                // The error sub-status lives on the incident, while status and error live on the
                // wrapper. All three are written together in one new state. With the single-status
                // constructor, Error is null and the sub-status is its default.
                var incidentState = Builder.Set(previousState.Value, v => v.PostIncidentErrorSubStatus, postIncidentCompleteAction.ErrorSubStatus)
                                           .Build();

                return Builder.Set(previousState, i => i.StatusName, postIncidentCompleteAction.StatusName)
                              .Set(i => i.Error, postIncidentCompleteAction.Error)
                              .Set(i => i.Value, incidentState)
                              .Build();
            }


            if (action is PostIncidentPendingAction postIncidentPendingAction)
            {
                // Progress steps go into the incident's sub-status while the outer status stays
                // Getting.
                var incidentState = Builder.Set(previousState.Value, i => i.PostIncidentSubStatus, postIncidentPendingAction.StatusName)
                                           .Build();
                return Builder.Set(previousState, o => o.Value, incidentState)
                              .Build();
            }

            // The reset state is Success with no error, every incident field null and both
            // sub-statuses None, so a new report starts clean.
            if (action is ClearIncidentAction clearIncidentAction)
            {
                // On the ClearIncidentPersistCommentAction case keep incident comment.
                return new AsyncOperationState<IncidentState>(
                    statusName: StatusName.Success,
                    error: null,
                    value: new IncidentState(
                        location: null,
                        comment: clearIncidentAction is ClearIncidentPersistCommentAction ? previousState.Value.Comment : null,
                        photoPaths: null,
                        category: null,
                        categoriesMetadataVersion: null,
                        categorySetId: null,
                        postIncidentSubStatus: PostIncidentPendingAction.PostIncidentSubStatus.None,
                        postIncidentErrorSubStatus: PostIncidentErrorSubStatus.None));
            }

            // An unrelated action returns the very same instance, so callers can tell by reference
            // that nothing changed.
            return previousState;
        }
    }
}
