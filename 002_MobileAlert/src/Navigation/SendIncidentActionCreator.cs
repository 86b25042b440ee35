/*
 * Decides where the send-incident flow goes next by reading the whole application state inside a
 * thunk. The privacy policy of the current category set is checked first. If its version and URL
 * pair has no recorded acceptance, the policy page opens and nothing else happens. Otherwise the
 * location setting and fix decide between placing the incident on a map and going straight to the
 * send page.
 */
using Core.Location;
using Core.Navigation;
using Core.Redux;
using MobileAlert.CategorySet;
using MobileAlert.Common;
using MobileAlert.Settings;
using MobileAlert.Web;
using Serilog;
using System.Linq;

namespace MobileAlert.Navigation
{
    public class SendIncidentActionCreator : ISendIncidentActionCreator
    {
        public ActionsCreator<IApplicationState> GoToSendIncidentOrLocate()
        {
            return new ActionsCreator<IApplicationState>((dispatch, getState) =>
            {
                var state = getState();

                var categorySetPrivacyPolicyAcceptations = state.CategorySetPrivacyPolicyStoreState.Acceptations;
                var currentCategorySetId = state.IncidentState.Value.CategorySetId;

                // When no metadata item matches the current set id, version and url stay empty, so
                // the privacy gate below is skipped.
                var metadata = state.CategoriesSetMetadata.Value.Items.FirstOrDefault(item => item.Id == currentCategorySetId);

                var version = metadata?.PrivacyPolicy?.Version ?? string.Empty;
                var url = metadata?.PrivacyPolicy?.Url ?? string.Empty;

                var privacyPolicyIsAccepted = categorySetPrivacyPolicyAcceptations
                                                    .Any(a => a.Version == version &&
                                                         a.Url == url);

                if (!privacyPolicyIsAccepted && url != string.Empty)
                {
                    dispatch(new GoToPageAction(
                        PageName.CategorySetPrivacyPolicy.ToString(),
                        new WebPageState(url, metadata?.CustomerName, version)
                    ));
                    return;
                }

                var useMapToLocate = state.SettingsState.UseMapToLocate.Value;

                var location = state.LocationState.Value;
                Log.Information("Incident location on categories {0}", location);

                // Example: with the map setting off and a location accuracy of 1500, 1500 > 1000
                // picks the map page, while 800 picks the send page.
                dispatch(useMapToLocate || location == null || location.Accuracy > accuracyThreshold ?
                    new GoToPageAction(PageName.LocateOnMapPage.ToString(), null) :
                    new GoToPageAction(PageName.SendIncidentPage.ToString(), null));
            });
        }

        readonly double accuracyThreshold = 1000; 
    }
}
