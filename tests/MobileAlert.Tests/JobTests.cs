/*
 * Runs the whole app end to end as the Host program, driven by text commands, against a backend
 * shared by every test in the class. Each test gets its own data folder through XDG_DATA_HOME, so
 * stored settings start empty and can be read or edited on disk between starts. Device conditions
 * such as position, denied permissions, offline state and photo files are passed in the start
 * dictionary. Tests send taps, typing and navigation, wait for the PAGE, TITLE, TOAST and ALERT
 * lines the app writes, and check the requests the backend logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace MobileAlert.Tests
{
    /// <summary>The backend stand-in where the app's endpoint points.</summary>
    public sealed class BackendOnAppEndpoint : IDisposable
    {
        /// <summary>
        /// Created once by xUnit for the whole test class, shared by every test in it, and disposed
        /// together with the fixture.
        /// </summary>
        public readonly Backend Backend = new Backend(61000);

        public void Dispose() => Backend.Dispose();
    }

    /// <summary>The jobs, through App as the host stand-in starts it, as the README runs it.</summary>
    public class JobTests : IClassFixture<BackendOnAppEndpoint>
    {
        /// <summary>
        /// Latitude, longitude and accuracy of a position where the app shows the first set's
        /// title; an accuracy of 20 is used, unlike the 150 in the first test.
        /// </summary>
        private const string Springfield = "50.06,19.94,20";
        private readonly StubProgram backend;
        /// <summary>
        /// xUnit builds the class anew for each test, so every test gets a fresh data folder.
        /// </summary>
        private readonly string dataFolder = Repo.NewFolder();

        public JobTests(BackendOnAppEndpoint fixture)
        {
            backend = fixture.Backend.Program;
            // Drains output that an earlier test left on the shared backend before this test
            // starts.
            backend.Drain(100);
        }

        private StubProgram StartApp(Dictionary<string, string> device = null)
        {
            // A dictionary passed in is changed in place, and the data folder entry is always
            // added to it.
            device = device ?? new Dictionary<string, string>();
            device["XDG_DATA_HOME"] = dataFolder;
            return new StubProgram("Host", "", device);
        }

        /// <summary>
        /// Extra settings come as name and value pairs; an odd count would index past the end of
        /// the array.
        /// </summary>
        private static Dictionary<string, string> At(string position, params string[] more)
        {
            var device = new Dictionary<string, string> { ["DEVICE_POSITION"] = position };
            for (var i = 0; i < more.Length; i += 2)
            {
                device[more[i]] = more[i + 1];
            }
            return device;
        }

        /// <summary>Accepts the terms on a first start and waits for the sets of the position.</summary>
        private StubProgram StartAccepted(Dictionary<string, string> device)
        {
            // Both the terms and the privacy policy are accepted before the main page appears.
            var app = StartApp(device);
            app.WaitFor("PAGE EulaPage");
            app.Send("tap AcceptEulaCommand");
            app.Send("tap AcceptPrivacyPolicyCommand");
            WaitForSets(app);
            return app;
        }

        /// <summary>The main page with the sets of the position: its title, shown with the page or after it.</summary>
        private static void WaitForSets(StubProgram app)
        {
            // WaitFor returns the matched line; if the page line already names the set, waiting
            // for a separate TITLE line could wait for a line that never comes.
            if (!app.WaitFor("PAGE MainPage").Contains("\"Springfield City\""))
            {
                app.WaitFor("TITLE \"Springfield City\"");
            }
        }

        /// <summary>Waits for the app to store the setting's value, which it writes after the action that sets it.</summary>
        private void WaitForSetting(string name, string value)
        {
            // Each setting is stored as its own JSON file under the data folder.
            var stored = Path.Combine(dataFolder, "settings", name + ".json");
            // Polls up to 50 times, 100 ms apart (about five seconds), until the file holds
            // exactly the value; the final assert then reports the content found, or throws if the
            // file never appeared.
            for (var attempt = 0; attempt < 50 && !(File.Exists(stored) && File.ReadAllText(stored) == value); attempt++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(value, File.ReadAllText(stored));
        }

        [Fact]
        public void FirstStartAsksForTheTermsOnceThenShowsTheSetsOfThePosition()
        {
            using (var app = StartApp(At(Springfield)))
            {
                app.WaitFor("PAGE EulaPage");
                app.Send("tap AcceptEulaCommand");
                app.Send("tap AcceptPrivacyPolicyCommand");
                WaitForSets(app);
                // The backend logs the set request at the DEVICE_POSITION coordinates, without the
                // accuracy.
                backend.WaitFor("GET category sets at 50.06,19.94");
            }

            using (var again = StartApp(At(Springfield)))
            {
                // On the second start the terms are already stored, so the first page shown is the
                // main page.
                Assert.StartsWith("PAGE MainPage", again.WaitFor("PAGE"));
            }

            // Terms accepted in another version are asked for again.
            var eula = Path.Combine(dataFolder, "settings", "Eula.json");
            // Swaps the stored version string so the stored acceptance no longer matches the app's
            // current version.
            File.WriteAllText(eula, File.ReadAllText(eula).Replace(MobileAlert.Resx.Common.eulaVersion, "an older version"));
            using (var newTerms = StartApp(At(Springfield)))
            {
                Assert.StartsWith("PAGE EulaPage", newTerms.WaitFor("PAGE"));
            }

            // With no sets stored and a fix not accurate enough, only the start's token sync asks for sets.
            File.Delete(Path.Combine(dataFolder, "settings", "CategorySetMetadata.json"));
            // Restores the current version so the terms are not asked for again.
            File.WriteAllText(eula, File.ReadAllText(eula).Replace("an older version", MobileAlert.Resx.Common.eulaVersion));
            // The backend's list keeps earlier lines, so the requests from this start are counted
            // as a difference from this count.
            var fetchedBefore = backend.Drain(500).Count(line => line.StartsWith("GET category sets"));
            using (var rough = StartApp(At("50.06,19.94,150")))
            {
                rough.WaitFor("PAGE MainPage");
                Assert.Equal(1, backend.Drain(5000).Count(line => line.StartsWith("GET category sets")) - fetchedBefore);
            }
        }

        [Fact]
        public void OfflineStartFetchesNothingUntilTheNetworkComesBack()
        {
            using (var app = StartAccepted(At(Springfield)))
            {
                // Quitting ends the first run, so the offline start uses the acceptance and sets
                // it stored.
                app.Send("quit");
            }
            // Lines seen up to here are skipped below, so only the offline run's requests are
            // checked.
            var before = backend.Drain(500).Count;

            using (var offline = StartApp(At(Springfield, "DEVICE_OFFLINE", "1")))
            {
                offline.WaitFor("TOAST Server Connection Error");
                Assert.DoesNotContain(backend.Drain(1000).Skip(before), line => line.StartsWith("GET category sets"));
                // Moves the mark to the current end of the output, so the check after going online
                // sees only new lines.
                before = backend.Output.Count;

                offline.Send("online");
                // Coming back online brings the set title and exactly one set request.
                offline.WaitFor("TITLE \"Springfield City\"");
                Assert.Single(backend.Drain(2000).Skip(before), line => line.StartsWith("GET category sets"));
            }
        }

        [Fact]
        public void DeniedLocationOnAndroidShowsTheNoticeThatExits()
        {
            using (var app = StartApp(At(Springfield, "DEVICE_DENY", "Location")))
            {
                app.WaitFor("PAGE EulaPage");
                app.Send("tap AcceptEulaCommand");
                app.Send("tap AcceptPrivacyPolicyCommand");
                // The denied-location alert must offer the choice to exit the application.
                Assert.Contains("-> Exit Application", app.WaitFor("ALERT Permission Denied"));
            }
        }

        [Fact]
        public void ReportWithPhotosReachesTheBackendOncePerPhoto()
        {
            // 50 + 5/60 = 50.083333 is the latitude the report must carry, which shows the
            // location comes from the gallery photo's tags and not from the device position.
            var gps = TestFiles.GpsJpeg(new[] { 50d, 5d, 0d }, new[] { 19d, 57d, 0d });
            using (var app = StartAccepted(At(Springfield, "DEVICE_GALLERY", gps, "DEVICE_CAMERA", TestFiles.PlainJpeg())))
            {
                app.Send("tap ChooseCategoryCommand Broken streetlight");
                app.WaitFor("PAGE CategorySetPrivacyPolicyPage");
                app.Send("tap AcceptPrivacyPolicyCommand");
                app.WaitFor("PAGE SendIncidentPage \"Broken streetlight\"");
                // Sending before any photo is attached ends in this toast, and the report goes out
                // only on the second send.
                app.Send("tap SendIncidentCommand");
                app.WaitFor("TOAST Couldn't Take Photo");

                app.Send("tap PickPhotoFromGalleryCommand");
                app.Send("tap TakePhotoCommand");
                app.Send("type Comment Lamp is out");
                app.Send("tap SendIncidentCommand");
                app.WaitFor("PAGE FinishPage");
                // Each photo produces an incident post followed by its photo post, which gives two
                // pairs for the two photos.
                Assert.Contains("location 50.083333", backend.WaitFor("POST incident stored: category \"Broken streetlight\", comment \"Lamp is out\""));
                backend.WaitFor("POST photo stored");
                backend.WaitFor("POST incident stored");
                backend.WaitFor("POST photo stored");

                app.Send("tap NewReportCommand");
                app.WaitFor("PAGE MainPage");
            }
        }

        [Fact]
        public void MapSettingLastsAndSendsTheReportThroughTheMap()
        {
            using (var app = StartAccepted(At(Springfield)))
            {
                app.Send("tap GoToSettingsCommand");
                app.WaitFor("PAGE SettingsPage");
                app.Send("tap UseMapToLocateTappedCommand");
                // The setting is written after the action, so the test waits for the file before
                // quitting.
                WaitForSetting("UseMapToLocate", "true");
                app.Send("quit");
            }

            using (var app = StartApp(At(Springfield)))
            {
                WaitForSets(app);
                // Switching to the second set changes the title and the categories offered.
                app.Send("type CustomerIndex 1");
                app.WaitFor("TITLE \"Riverside Parks\"");
                app.Send("tap ChooseCategoryCommand Fallen tree");
                app.WaitFor("PAGE LocateOnMapPage");
                // The incident carries this dragged point instead of the device position.
                app.Send("drag 50.15,20.05");
                app.Send("tap LocateCommand");
                app.WaitFor("PAGE SendIncidentPage \"Fallen tree\"");
                app.Send("type Comment tree down");
                app.Send("tap SendIncidentCommand");
                app.WaitFor("PAGE FinishPage");
                Assert.Contains("location 50.15,20.05", backend.WaitFor("POST incident stored: category \"Fallen tree\""));
            }
        }

        [Fact]
        public void KeepMeInformedCarriesThePhoneNumberUntilItIsDeleted()
        {
            using (var app = StartAccepted(At(Springfield, "DEVICE_DENY", "Camera")))
            {
                app.Send("tap GoToSettingsCommand");
                app.Send("tap GoToKeepMeInformPageCommand");
                app.WaitFor("PAGE KeepMeInformedSettingsView");
                app.Send("tap KeepMeInformedSectionTappedCommand");
                app.Send("back");
                app.Send("tap OnCountryEntryFocusedCommand");
                app.WaitFor("PAGE ChooseCountryPage");
                // Typing filters the country list before one is selected.
                app.Send("type SearchingCountry Pol");
                app.Send("select Poland");
                app.WaitFor("PAGE KeepMeInformedSettingsView");
                app.Send("type PhoneNumber 600100200");
                app.Send("back");
                app.WaitFor("PAGE SettingsPage");
                app.Send("back");
                app.WaitFor("PAGE MainPage");

                app.Send("tap ChooseCategoryCommand Broken streetlight");
                app.Send("tap AcceptPrivacyPolicyCommand");
                app.WaitFor("PAGE SendIncidentPage");
                app.Send("type Comment lamp");
                app.Send("tap SendIncidentCommand");
                // The stored number is sent with the chosen country's calling code in front.
                Assert.Contains("phone \"+48600100200\"", backend.WaitFor("POST incident stored"));
                app.WaitFor("PAGE FinishPage");
                app.Send("tap NewReportCommand");
                app.WaitFor("PAGE MainPage");

                app.Send("tap GoToSettingsCommand");
                app.Send("tap GoToKeepMeInformPageCommand");
                app.WaitFor("PAGE KeepMeInformedSettingsView");
                // Tapping the section again while it is active asks to deactivate it; the backend
                // then deletes the number and answers 200.
                app.Send("tap KeepMeInformedSectionTappedCommand");
                app.WaitFor("ALERT Deactivate Personalization");
                Assert.EndsWith("-> 200", backend.WaitFor("DELETE phone number +48600100200"));

                // The settings are cleared once the backend has answered.
                WaitForSetting("PhoneNumber", "\"\"");
            }
        }

        [Fact]
        public void PrivateTokenBringsItsSetAndTakesItAway()
        {
            using (var app = StartAccepted(At(Springfield)))
            {
                app.Send("tap GoToSettingsCommand");
                app.Send("tap GoToPrivateConfigurationCommand");
                app.WaitFor("PAGE PrivateConfiguration");
                app.Send("tap AddTokenCommand");
                app.WaitFor("PAGE AddNewTokenPage");
                app.Send("type TokenName campus");
                app.Send("type TokenValue campus-2024");
                app.Send("tap AddNewTokenCommand");
                // The backend's token log line ends with the title of the set that the token
                // brings.
                Assert.EndsWith("Campus Facilities", backend.WaitFor("tokens [campus-2024]"));

                app.Send("tap DeleteTokenCommand campus");
                app.WaitFor("ALERT Delete configuration?");
                // After deletion the token list is empty and the set no longer appears.
                Assert.DoesNotContain("Campus", backend.WaitFor("tokens []"));
            }
        }

        [Fact]
        public void InfoPageOpensItsWebPagesAndTheAcceptedPolicies()
        {
            using (var app = StartAccepted(At(Springfield)))
            {
                // The set's privacy policy is accepted first, so it is among the accepted policies
                // the info page opens.
                app.Send("tap ChooseCategoryCommand Broken streetlight");
                app.Send("tap AcceptPrivacyPolicyCommand");
                app.WaitFor("PAGE SendIncidentPage");
                app.Send("back");
                app.WaitFor("PAGE MainPage");

                app.Send("tap GoToInfoCommand");
                app.WaitFor("PAGE InfoPage");
                app.Send("tap GoToCreditsWebsiteCommand");
                app.WaitFor("PAGE WebPage \"Credits\"");
                app.Send("back");
                app.WaitFor("PAGE InfoPage");
                // The set is named in the command, and its accepted policy page opens.
                app.Send("tap GoToCategorySetPrivacyPolicyCommand Springfield City");
                app.WaitFor("PAGE CategorySetPrivacyPolicyPage");
            }
        }
    }
}
