using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using BuilderImmutableObject;
using Core.Connectivity;
using Core.DeviceInfo;
using Core.Location;
using Core.Redux;
using MobileAlert.CategorySet;
using MobileAlert.Common;
using MobileAlert.DeviceData;
using MobileAlert.Incident;
using MobileAlert.PrivateConfiguration;
using MobileAlert.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xunit;

namespace MobileAlert.Tests
{
    public sealed class BackendOnFreePort : IDisposable
    {
        public readonly Backend Backend = new Backend(Repo.FreePort());

        /// <summary>
        /// Called by xUnit once all tests of the class have run, which stops the shared backend.
        /// </summary>
        public void Dispose() => Backend.Dispose();
    }

    /// <summary>The app's web classes against the backend stand-in.</summary>
    public class BackendTests : IClassFixture<BackendOnFreePort>
    {
        private static readonly GeoLocation Springfield = new GeoLocation(19.94, 50.06, 20, null, null, 0, null, DateTime.Now, LocationOrigin.SENSOR);
        /// <summary>
        /// By the argument order shown in the URL test, this point lies at latitude -30, longitude
        /// -70, far from every set but the demo set and the campus token's set.
        /// </summary>
        private static readonly GeoLocation FarAway = new GeoLocation(-70, -30, 20, null, null, 0, null, DateTime.Now, LocationOrigin.SENSOR);
        private readonly Backend backend;
        private readonly UrlRepository urls;
        private readonly IncidentRepository incidents;
        private readonly WebCategorySetMetadataProvider categorySets;

        private class Phone : IDeviceInfoProvider
        {
            public DeviceInfo GetDeviceInfo() => new DeviceInfo("Android", "Phone");
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so the repositories are rebuilt every time
        /// while the backend passed in by the fixture stays the same; the serializer writes
        /// camelCase property names.
        /// </summary>
        public BackendTests(BackendOnFreePort fixture)
        {
            backend = fixture.Backend;
            urls = new UrlRepository(backend.Url);
            var serializer = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            incidents = new IncidentRepository(new HttpClient(), urls, serializer, new Host.HostImageCompressor());
            categorySets = new WebCategorySetMetadataProvider(new HttpClient(), urls);
        }

        /// <summary>
        /// Near Springfield the backend offers three sets in this order, and the third names the
        /// backend's own address as its incident endpoint. Far away only the demo set comes back,
        /// plus the set that the campus token unlocks, and each of that set's categories carries
        /// the token's code as its PrivateCode.
        /// </summary>
        [Fact]
        public async void CategorySetsServeThePositionAndTheTokensCarried()
        {
            var culture = new CultureInfo("en-US");
            var here = (await categorySets.GetCategoriesMetadataAsync(Springfield, culture, null)).ToList();
            Assert.Equal(new[] { "World Demo", "Springfield City", "Riverside Parks" }, here.Select(s => s.CustomerName));
            Assert.Equal(backend.Url, here[2].Organization.Endpoints.ApiIncidents);

            var token = new[] { new PrivateConfigurationToken("1", "campus", "campus-2024") };
            var far = (await categorySets.GetCategoriesMetadataAsync(FarAway, culture, token)).ToList();
            Assert.Equal(new[] { "World Demo", "Campus Facilities" }, far.Select(s => s.CustomerName));
            Assert.All(far[1].Categories, category => Assert.Equal("campus-2024", category.PrivateCode));
        }

        [Fact]
        public async void IncidentOfAnUnknownCategoryIsRefusedAndPhotosAreStored()
        {
            // Category 999 is not in any set the backend serves, so the incident is refused and
            // the call returns false instead of throwing.
            var unknown = new Incident.Incident(Springfield, "c", "", new Category(999, "Nothing", "", null, 0, null), "Android", "Phone", "", "", null);
            Assert.False(await incidents.CreateIncidentAsync(unknown));

            var photo = TestFiles.PlainJpeg();
            Assert.True(incidents.CreatePhoto(photo, "guid-1", null));
            backend.Program.WaitFor("POST photo stored: guid-1 (4 bytes)");

            // No report has been sent with this number, so the backend cannot remove it and the
            // call returns false.
            Assert.False(await incidents.DeletePhoneNumberFromAllIncidentsAsync("+48999"));
        }

        /// <summary>
        /// The incident's metadata version 3 and set id 2 match the one set placed in
        /// CategoriesSetMetadata, which holds the incident's category; the settings carry the
        /// number 600100200 and the prefix 48, which the backend logs as +48600100200.
        /// </summary>
        private IApplicationState Reporting(GeoLocation location, bool online, params string[] photos)
        {
            var category = new Category(200, "Broken streetlight", "", null, 1, null);
            var state = ApplicationState.GetInitialState();
            return Builder.Set(state, s => s.ConnectivityState, new ConnectivityState(online))
                .Set(s => s.IncidentState, new AsyncOperationState<IncidentState>(StatusName.Success,
                    new IncidentState(location, "Lamp is out", photos.ToList(), category, "3", 2,
                        PostIncidentPendingAction.PostIncidentSubStatus.None, PostIncidentErrorSubStatus.None)))
                .Set(s => s.SettingsState, new SettingsState(new Setting<bool>(false, false, false), new Setting<bool>(false, false, true),
                    new Setting<string>(false, false, "Poland"), new Setting<string>(false, false, "600100200"), new Setting<string>(false, false, "48"),
                    null, StatusName.Empty, new Setting<int>(false, false, 0)))
                .Set(s => s.CategoriesSetMetadata, new AsyncOperationState<CategorySetMetadata>(StatusName.Success,
                    new CategorySetMetadata(new[] { AppReducerTests.Set(2, "Springfield City", "3", category) })))
                .Set(s => s.DeviceDataState, new DeviceDataState(new CultureInfo("en-US"), null))
                .Build();
        }

        private PostIncidentCompleteAction Send(IApplicationState state)
        {
            var creator = new WebPostIncidentActionCreator(incidents, categorySets, new PhotoLocationProvider(), new Phone());
            var actions = new List<IAction>();
            creator.SendIncident()(action => { actions.Add(action); return action; }, () => state).Wait();
            // The last complete action dispatched is taken as the send's final outcome.
            return actions.OfType<PostIncidentCompleteAction>().Last();
        }

        [Fact]
        public void ReportGoesOutOncePerPhotoWithThePhotosPosition()
        {
            // The photo's latitude is 50° 5' 0", which is 50 + 5/60 = 50.083333, and its longitude
            // 19° 57' 0", which is 19.95.
            var photo = TestFiles.GpsJpeg(new[] { 50d, 5d, 0d }, new[] { 19d, 57d, 0d });

            Assert.Equal(StatusName.Success, Send(Reporting(Springfield, true, photo)).StatusName);

            backend.Program.WaitFor("POST incident stored: category \"Broken streetlight\", comment \"Lamp is out\"");
            // The logged location 50.083333 comes from the photo rather than from Springfield's
            // latitude 50.06, so the report takes its position from the photo.
            Assert.Contains("phone \"+48600100200\", location 50.083333", backend.Program.Output.Last());
            backend.Program.WaitFor("POST photo stored");
        }

        [Fact]
        public void ReportOutsideTheSetsAreaOrOfflineIsNotSent()
        {
            // Output from earlier tests is counted first, so Skip(before) below leaves only lines
            // logged after this point.
            var before = backend.Program.Drain(200).Count;
            // FarAway lies outside set 2's area, so the send stops with
            // LocationOutOfAreaOfInterest; with the connectivity flag off the send ends in Error
            // instead.
            Assert.Equal(StatusName.LocationOutOfAreaOfInterest, Send(Reporting(FarAway, true)).StatusName);
            Assert.Equal(StatusName.Error, Send(Reporting(Springfield, false)).StatusName);
            Assert.DoesNotContain(backend.Program.Drain(500).Skip(before), line => line.StartsWith("POST incident stored"));
        }

        [Fact]
        public void PhoneNumberDeleteClearsTheSettingsOnlyWhenTheBackendRemovedIt()
        {
            using (new DeviceEnvironment().Set("XDG_DATA_HOME", Repo.NewFolder()))
            {
                var repository = new SettingsRepository();
                var creator = new DeletePhoneNumberActionCreator(incidents, new SettingsActionCreator(repository));
                // Runs the delete with the initial state, then folds every action it dispatched
                // through SettingsReducer, starting from the initial settings, to get the settings
                // the app would end up with.
                IApplicationState Delete(string phone)
                {
                    var actions = new List<IAction>();
                    creator.DeletePhoneNumber(phone)(action => { actions.Add(action); return action; }, ApplicationState.GetInitialState).Wait();
                    var reducer = new SettingsReducer();
                    return Builder.Set(ApplicationState.GetInitialState(), s => s.SettingsState,
                        actions.Aggregate(ApplicationState.GetInitialState().SettingsState, reducer.Reduce)).Build();
                }

                // The backend does not know this number, so the delete ends in Error and
                // KeepMeInformed stays true.
                var refused = Delete("+48111222333");
                Assert.Equal(StatusName.Error, refused.SettingsState.DeletingPhoneNumberStatus);
                Assert.True(refused.SettingsState.KeepMeInformed.Value);

                // Sending a report first makes the backend know +48600100200, so the second delete
                // succeeds; that order is required.
                Assert.Equal(StatusName.Success, Send(Reporting(Springfield, true)).StatusName);
                var removed = Delete("+48600100200");
                Assert.Equal(StatusName.Success, removed.SettingsState.DeletingPhoneNumberStatus);
                Assert.False(removed.SettingsState.KeepMeInformed.Value);
                // A successful delete also saves an empty phone number through the repository
                // handed to SettingsActionCreator.
                Assert.Equal(string.Empty, repository.ReadSettingAsync<string>("PhoneNumber").Result);
            }
        }
    }
}
