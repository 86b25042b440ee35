/*
 * Exercises the app's reducers, settings repository, URL building and category-set fetching with
 * no network involved. Reducer tests take each slice from ApplicationState.GetInitialState and
 * fold actions through Reduce one at a time, reassigning the state, so each assert sees the state
 * after exactly the actions above it. The repository and fetch tests set XDG_DATA_HOME to a fresh
 * folder from Repo.NewFolder through a DeviceEnvironment held in a using block.
 * CategorySetFetchTests gives the action creator a fake provider and collects every action it
 * dispatches through Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BuilderImmutableObject;
using Core.Connectivity;
using Core.DeviceInfo;
using Core.Location;
using Core.Redux;
using EZCompress1.Plugin.Abstractions;
using MobileAlert.CategorySet;
using MobileAlert.CategorySetPrivacyPolicy.Actions;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using MobileAlert.Comment;
using MobileAlert.Common;
using MobileAlert.DeviceData;
using MobileAlert.Eula;
using MobileAlert.Incident;
using MobileAlert.Locations;
using MobileAlert.Photo;
using MobileAlert.PrivateConfiguration;
using MobileAlert.PrivateConfiguration.Actions;
using MobileAlert.Settings;
using MobileAlert.Settings.Actions;
using Newtonsoft.Json;
using Xunit;

namespace MobileAlert.Tests
{
    public class AppReducerTests
    {
        /// <summary>
        /// As the URL test below shows, the first constructor argument is the longitude and the
        /// second the latitude, so this point lies at latitude 50.06, longitude 19.94.
        /// </summary>
        private static readonly GeoLocation Here = new GeoLocation(19.94, 50.06, 20, null, null, 0, null, DateTime.Now, LocationOrigin.SENSOR);

        /// <summary>
        /// Every setting action names its setting by a key string; a start action raises that
        /// setting's IsReading or IsSaving flag, and the matching complete action stores the value
        /// and lowers the flag again.
        /// </summary>
        [Fact]
        public void SettingsAreReadAndSavedUnderTheirKeys()
        {
            var reducer = new SettingsReducer();
            var state = ApplicationState.GetInitialState().SettingsState;

            state = reducer.Reduce(state, new ReadSettingStartAction("PhoneNumber"));
            Assert.True(state.PhoneNumber.IsReading);

            state = reducer.Reduce(state, new ReadSettingCompleteAction("PhoneNumber", "600100200"));
            state = reducer.Reduce(state, new SaveSettingStartAction("UseMapToLocate"));
            Assert.True(state.UseMapToLocate.IsSaving);

            state = reducer.Reduce(state, new SaveSettingCompleteAction("UseMapToLocate", true));
            // This completion for a third key must leave PhoneNumber and UseMapToLocate untouched,
            // which the asserts below check.
            state = reducer.Reduce(state, new ReadSettingCompleteAction("Email", "someone@example.org"));

            Assert.Equal("600100200", state.PhoneNumber.Value);
            Assert.False(state.PhoneNumber.IsReading);
            Assert.True(state.UseMapToLocate.Value);
            Assert.False(state.UseMapToLocate.IsSaving);
        }

        /// <summary>
        /// A null read for the Eula key does not leave the value null: the reducer turns it into a
        /// state in which neither the terms nor the privacy policy count as accepted, so the two
        /// property reads below do not throw.
        /// </summary>
        [Fact]
        public void TermsNeverAcceptedReadAsRefused()
        {
            var state = new SettingsReducer().Reduce(ApplicationState.GetInitialState().SettingsState, new ReadSettingCompleteAction("Eula", null));

            Assert.False(state.Eula.Value.IsEulaAccepted);
            Assert.False(state.Eula.Value.IsPrivacyPolicyAccepted);
        }

        /// <summary>
        /// The start action sets Deleting, and the complete action writes whatever status it
        /// carries, here Error.
        /// </summary>
        [Fact]
        public void PhoneNumberDeleteStatusFollowsTheDelete()
        {
            var reducer = new SettingsReducer();
            var state = reducer.Reduce(ApplicationState.GetInitialState().SettingsState, new DeletePhoneNumberStartAction());
            Assert.Equal(StatusName.Deleting, state.DeletingPhoneNumberStatus);

            state = reducer.Reduce(state, new DeletePhoneNumberCompletedAction(StatusName.Error));
            Assert.Equal(StatusName.Error, state.DeletingPhoneNumberStatus);
        }

        /// <summary>
        /// Builds an incident from separate actions, then checks how the post status and the two
        /// clear actions treat it.
        /// </summary>
        [Fact]
        public void IncidentCollectsItsPartsAndClears()
        {
            var reducer = new IncidentReducer();
            var category = new Category(200, "Broken streetlight", "", null, 1, null);
            var state = ApplicationState.GetInitialState().IncidentState;

            state = reducer.Reduce(state, new SetIncidentLocationAction(Here));
            state = reducer.Reduce(state, new SetIncidentCategoryAction(category, "3"));
            state = reducer.Reduce(state, new SetIncidentCategorySetIdAction(2));
            state = reducer.Reduce(state, new SetIncidentPhotosAction(new[] { "a.jpg" }));
            state = reducer.Reduce(state, new SetIncidentCommentAction("Lamp is out"));
            var photoLocation = new GeoLocation(20, 51, 0, 0, 0, 0, 0, DateTime.Now, LocationOrigin.PHOTO);
            // A photo's position replaces the location set by the first action, so the assert
            // below expects photoLocation rather than Here.
            state = reducer.Reduce(state, new UpdatePhotoLocationAction(photoLocation));

            Assert.Equal(photoLocation, state.Value.Location);
            Assert.Equal(category, state.Value.Category);
            Assert.Equal("3", state.Value.CategoriesMetadataVersion);
            Assert.Equal(2, state.Value.CategorySetId);
            Assert.Equal(new[] { "a.jpg" }, state.Value.PhotoPaths);

            state = reducer.Reduce(state, new PostIncidentStartAction());
            Assert.Equal(StatusName.Getting, state.StatusName);

            // A failed post keeps the reason in the value as well as Error in the status, so the
            // screen can tell a media failure apart from other failures.
            state = reducer.Reduce(state, new PostIncidentCompleteAction(StatusName.Error, PostIncidentErrorSubStatus.MediaSendFailed));
            Assert.Equal(StatusName.Error, state.StatusName);
            Assert.Equal(PostIncidentErrorSubStatus.MediaSendFailed, state.Value.PostIncidentErrorSubStatus);

            // Both clears start from the same failed state rather than one after the other: the
            // first keeps only the comment and drops the category, the second drops everything and
            // resets the status to Success.
            var kept = reducer.Reduce(state, new ClearIncidentPersistCommentAction());
            Assert.Equal("Lamp is out", kept.Value.Comment);
            Assert.Null(kept.Value.Category);

            var cleared = reducer.Reduce(state, new ClearIncidentAction());
            Assert.Null(cleared.Value.Comment);
            Assert.Equal(StatusName.Success, cleared.StatusName);
        }

        /// <summary>
        /// The reducer also reacts to reading the stored CategorySetMetadata setting, so sets saved
        /// on an earlier run show at once; fetching and failing change only the status and keep
        /// that same instance, and only a completion with items replaces it.
        /// </summary>
        [Fact]
        public void CategorySetsKeepTheirValueWhileFetchingAndOnFailure()
        {
            var reducer = new CategorySetMetadataReducer();
            var stored = new CategorySetMetadata(new[] { Set(2, "Springfield City") });
            var state = ApplicationState.GetInitialState().CategoriesSetMetadata;

            state = reducer.Reduce(state, new ReadSettingCompleteAction("CategorySetMetadata", stored));
            Assert.Equal(StatusName.Empty, state.StatusName);
            Assert.Same(stored, state.Value);

            state = reducer.Reduce(state, new GetCategorySetMetadataStartAction());
            Assert.Equal(StatusName.Getting, state.StatusName);
            Assert.Same(stored, state.Value);

            state = reducer.Reduce(state, new GetCategorySetMetadataCompleteAction(new HttpRequestException()));
            Assert.Equal(StatusName.Error, state.StatusName);
            Assert.Same(stored, state.Value);

            state = reducer.Reduce(state, new GetCategorySetMetadataCompleteAction(new[] { Set(3, "Riverside Parks") }, StatusName.Refreshed));
            Assert.Equal(StatusName.Refreshed, state.StatusName);
            Assert.Equal("Riverside Parks", state.Value.Items.Single().CustomerName);
        }

        /// <summary>
        /// Removing the first of two added tokens leaves only the second, so the names read back
        /// are just office; the privacy policy reducer keeps each acceptance it is sent.
        /// </summary>
        [Fact]
        public void TokensAndPrivacyPolicyAcceptationsAddAndRemove()
        {
            var tokens = new TokenStoreReducer();
            var first = new PrivateConfigurationToken("1", "campus", "campus-2024");
            var second = new PrivateConfigurationToken("2", "office", "office-1");
            var tokenState = ApplicationState.GetInitialState().PrivateConfigurationStoreState;
            tokenState = tokens.Reduce(tokenState, new AddPrivateConfigurationTokenAction(first));
            tokenState = tokens.Reduce(tokenState, new AddPrivateConfigurationTokenAction(second));
            tokenState = tokens.Reduce(tokenState, new RemovePrivateConfigurationTokenAction(first));
            Assert.Equal(new[] { "office" }, tokenState.Tokens.Select(t => t.TokenName));

            var acceptations = new CategorySetPrivacyPolicyReducer();
            var acceptationState = ApplicationState.GetInitialState().CategorySetPrivacyPolicyStoreState;
            acceptationState = acceptations.Reduce(acceptationState, new CategorySetPrivacyPolicyAcceptedAction(
                new CategorySetPrivacyPolicyAcceptation("2", "http://localhost/privacy", "Springfield City", DateTime.Now)));
            Assert.Equal("Springfield City", acceptationState.Acceptations.Single().Name);
        }

        /// <summary>
        /// Builds a category set whose id is also passed as the fourth argument, with version 1
        /// unless given; the fetch and backend tests reuse it.
        /// </summary>
        internal static CategorySetMetadataItem Set(int id, string customerName, string version = "1", params Category[] categories) =>
            new CategorySetMetadataItem(id, version, categories.ToList(), id, customerName, null);
    }

    public class AppRepositoryTests
    {
        /// <summary>
        /// A second repository instance still finds the saved Eula, so the value is kept outside
        /// the first object; a key never saved reads as null through TryReadSettingAsync.
        /// </summary>
        [Fact]
        public async Task SettingsLastAcrossANewRepository()
        {
            using (new DeviceEnvironment().Set("XDG_DATA_HOME", Repo.NewFolder()))
            {
                await new SettingsRepository().SaveSettingAsync("Eula", new EulaState(true, "1", "2", true));

                var again = new SettingsRepository();
                Assert.True(again.ContainsKey("Eula"));
                Assert.Equal("2", (await again.ReadSettingAsync<EulaState>("Eula")).PrivacyPolicyVersion);
                Assert.Null(await again.TryReadSettingAsync<EulaState>("Missing"));
            }
        }

        /// <summary>
        /// With no organization the URL starts from the base address given here; with one that
        /// names an endpoint it starts from that endpoint. Query and path values are escaped: a
        /// space becomes %20, the plus of +48600 becomes %2B, and y/z becomes y%2Fz while the
        /// commas joining the tokens stay. The location (longitude 19.5, latitude 50.25) appears as
        /// latitude=50.25&amp;longitude=19.5, and the time span is written as 1.5 although pl-PL
        /// would write 1,5.
        /// </summary>
        [Fact]
        public void UrlsGoToTheOrganizationWhereItNamesAnEndpoint()
        {
            var urls = new UrlRepository("http://localhost:61000/");
            var organization = new Organization("o", "Org", null, new OrganizationEndpoints(null, null, "http://127.0.0.1:5000", null, null, null));
            var location = new GeoLocation(19.5, 50.25, 1, null, null, 0, null, DateTime.Now, LocationOrigin.SENSOR);

            Assert.Equal("http://localhost:61000/api/incidents", urls.GetIncidentRequestUrl(null, null));
            Assert.Equal("http://127.0.0.1:5000/api/incidents?privateCode=a%20b", urls.GetIncidentRequestUrl("a b", organization));
            Assert.Equal("http://127.0.0.1:5000/api/incidents/photos/g-1", urls.GetIncidentPhotoRequestUrl("g-1", organization));
            Assert.Equal("http://localhost:61000/api/phonenumbers/%2B48600", urls.GetPhoneNumberDeleteRequestUrl("+48600"));
            Assert.Equal("http://localhost:61000/api/categorysets?latitude=50.25&longitude=19.5&culture=pl-PL&timeSpan=1.5&tokens=x,y%2Fz",
                urls.GetCategoriesSetRequestUrl(location, new CultureInfo("pl-PL"), 1.5,
                    new[] { new PrivateConfigurationToken("1", "a", "x"), new PrivateConfigurationToken("2", "b", "y/z") }));
        }
    }

    public class CategorySetFetchTests
    {
        private class Provider : ICategorySetMetadataProvider
        {
            public List<CategorySetMetadataItem> Items;
            /// <summary>
            /// With Items set to null the call throws as soon as it is made instead of returning a
            /// faulted task; the fetch test expects that exception to come back in the complete
            /// action.
            /// </summary>
            public Task<IEnumerable<CategorySetMetadataItem>> GetCategoriesMetadataAsync(GeoLocation location, CultureInfo cultureInfo, IEnumerable<PrivateConfigurationToken> tokens) =>
                Items == null ? throw new HttpRequestException("down") : Task.FromResult<IEnumerable<CategorySetMetadataItem>>(Items);
        }

        /// <summary>
        /// The dispatch callback records each action and hands it back unchanged, and getState
        /// always returns the same state, so dispatched actions never alter what the creator reads;
        /// Wait blocks until the creator finishes and would rethrow any failure wrapped in an
        /// AggregateException.
        /// </summary>
        private static List<IAction> Run(AsyncActionsCreator<IApplicationState> creator, IApplicationState state)
        {
            var actions = new List<IAction>();
            creator(action => { actions.Add(action); return action; }, () => state).Wait();
            return actions;
        }

        /// <summary>
        /// Four fetches run in a row against the same creator: a first fetch, a repeat with
        /// unchanged items, a change, and a failure.
        /// </summary>
        [Fact]
        public void FetchDropsTheDemoSetAndTellsFirstSameAndNewSetsApart()
        {
            using (new DeviceEnvironment().Set("XDG_DATA_HOME", Repo.NewFolder()))
            {
                var provider = new Provider { Items = new List<CategorySetMetadataItem> { AppReducerTests.Set(1, "World Demo"), AppReducerTests.Set(2, "Springfield City") } };
                var creator = new CategorySetMetadataActionCreator(new RemoveDemoCategorySetMetadataProvider(provider), new SettingsActionCreator(new SettingsRepository()));
                var state = ApplicationState.GetInitialState();

                // The wrapper drops World Demo with id 1, so the first fetch returns only
                // Springfield City with Success and saves the result under the CategorySetMetadata
                // key.
                var first = Run(creator.GetMetadata(), state).OfType<GetCategorySetMetadataCompleteAction>().Single();
                Assert.Equal(StatusName.Success, first.StatusName);
                Assert.Equal(new[] { "Springfield City" }, first.CategorySetMetadataItems.Select(i => i.CustomerName));
                Assert.True(new SettingsRepository().ContainsKey("CategorySetMetadata"));

                // A copy of the initial state that already holds the first result; with the
                // provider returning the same items, the creator reports NoOp.
                var held = Builder.Set(state, s => s.CategoriesSetMetadata,
                    new AsyncOperationState<CategorySetMetadata>(StatusName.Success, new CategorySetMetadata(first.CategorySetMetadataItems))).Build();
                Assert.Equal(StatusName.NoOp, Run(creator.GetMetadata(), held).OfType<GetCategorySetMetadataCompleteAction>().Single().StatusName);

                // A set named World Demo but with id 3 comes through the wrapper, so it does not
                // drop sets by name alone, and a changed list is reported as Refreshed.
                provider.Items = new List<CategorySetMetadataItem> { AppReducerTests.Set(3, "World Demo") };
                var refreshed = Run(creator.GetMetadata(), held).OfType<GetCategorySetMetadataCompleteAction>().Single();
                Assert.Equal(StatusName.Refreshed, refreshed.StatusName);
                Assert.Equal("World Demo", refreshed.CategorySetMetadataItems.Single().CustomerName);

                provider.Items = null;
                Assert.IsType<HttpRequestException>(Run(creator.GetMetadata(), held).OfType<GetCategorySetMetadataCompleteAction>().Single().Error);
            }
        }
    }
}
