/*
 * Exercises the app's core logic in-process. It covers the Redux-style Store with its middleware,
 * subscriptions and concurrent dispatch; the reducers for navigation, permissions, location, media
 * and notifications; the action creators that reach permissions, camera, gallery and photo GPS
 * tags; and two touch controls. Reducer tests feed each returned state back in as the next input,
 * so every assertion checks a state reached through a sequence of actions. Action creator tests
 * run a creator with a recording dispatch and a fixed state, and check only the actions it
 * dispatched. Device conditions come from DeviceEnvironment settings made inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.Location;
using Core.Media;
using Core.Media.Actions;
using Core.Navigation;
using Core.Notification;
using Core.Permission;
using Core.Redux;
using Core.Ui;
using Core.Util;
using Xunit;

namespace MobileAlert.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// This is the only action the Sum reducer reacts to, and its Amount may be negative, which
        /// the middleware test relies on.
        /// </summary>
        private class Add : IAction
        {
            public int Amount;
        }

        /// <summary>
        /// Reducer for the integer store: it adds an Add's Amount and returns the state unchanged
        /// for any other action, so state 5 with Add 2 gives 7.
        /// </summary>
        private static int Sum(int state, IAction action) => action is Add add ? state + add.Amount : state;

        [Fact]
        public void SubscriberGetsCurrentStateAtOnceThenEachStateAfterDispatch()
        {
            // Initial state 5 is what the subscriber must receive first, before any dispatch
            // happens.
            var store = new Store<int>(Sum, 5);
            var seen = new List<int>();

            store.Subscribe(seen.Add);
            store.Dispatch(new Add { Amount = 2 });
            store.Dispatch(new Add { Amount = 3 });

            // The 5 arrives on Subscribe itself, then 5+2=7 and 7+3=10 arrive after each dispatch.
            Assert.Equal(new[] { 5, 7, 10 }, seen);
            Assert.Equal(10, store.GetState());
        }

        [Fact]
        public void MiddlewareWrapsDispatchInOrderAndMaySwallowActions()
        {
            var calls = new List<string>();
            // Builds a middleware that records its name before handing the action on, so the order
            // in calls shows how the middlewares wrap each other.
            Middleware<int> Logger(string name) => store => next => action =>
            {
                calls.Add(name);
                return next(action);
            };
            // Returns a negative Add without calling next, so neither any later middleware nor the
            // reducer ever sees it.
            Middleware<int> dropNegative = store => next => action =>
                action is Add add && add.Amount < 0 ? action : next(action);

            // The middleware listed first runs first; dropNegative, listed last, sits right next
            // to the reducer.
            var store = new Store<int>(Sum, 0, Logger("first"), Logger("second"), dropNegative);
            store.Dispatch(new Add { Amount = 4 });
            store.Dispatch(new Add { Amount = -9 });

            // Both actions pass through both loggers because dropNegative comes after them; only
            // the -9 is stopped there, which leaves 0+4=4.
            Assert.Equal(new[] { "first", "second", "first", "second" }, calls);
            Assert.Equal(4, store.GetState());
        }

        [Fact]
        public async Task DispatchFromManyThreadsLosesNoAction()
        {
            var store = new Store<int>(Sum, 0);
            // Eight tasks each dispatch 1000 single increments at the same time; any lost update
            // would leave the total below 8 × 1000 = 8000.
            await Task.WhenAll(Enumerable.Range(0, 8).Select(_ => Task.Run(() =>
            {
                for (var i = 0; i < 1000; i++)
                {
                    store.Dispatch(new Add { Amount = 1 });
                }
            })));

            Assert.Equal(8000, store.GetState());
        }

        [Fact]
        public void DisposedSubscriptionGetsNoMoreStates()
        {
            var store = new Store<int>(Sum, 0);
            var seen = new List<int>();
            var subscription = store.Subscribe(seen.Add);

            subscription.Dispose();
            store.Dispatch(new Add { Amount = 1 });

            // Only the value handed over on Subscribe, 0, was recorded; the later change to 1 was
            // not delivered after Dispose.
            Assert.Equal(new[] { 0 }, seen);
        }
    }

    public class CoreReducerTests
    {
        [Fact]
        public void NavigationStackPushesPopsAndGoesToRoot()
        {
            var reducer = new NavigationReducer();
            // A null state is accepted as the empty start, and the first page becomes the root.
            var state = reducer.Reduce(null, new GoToPageAction("Main"));
            state = reducer.Reduce(state, new GoToPageAction("Send", "parameter"));
            state = reducer.Reduce(state, new GoToPageAction("Finish"));

            // NavigationStack lists the top page first, so the most recently pushed page leads.
            Assert.Equal(new[] { "Finish", "Send", "Main" }, state.NavigationStack);

            state = reducer.Reduce(state, new GoBackAction());
            Assert.Equal(new[] { "Send", "Main" }, state.NavigationStack);

            // PopToRoot keeps only the bottom page, here Main.
            state = reducer.Reduce(state, new PopToRootAction());
            Assert.Equal(new[] { "Main" }, state.NavigationStack);
        }

        [Fact]
        public void NavigationToThePageOnTopDoesNotPushItAgain()
        {
            var reducer = new NavigationReducer();
            var state = reducer.Reduce(null, new GoToPageAction("Main"));
            // Going to the page that is already on top leaves a single entry instead of stacking a
            // duplicate.
            state = reducer.Reduce(state, new GoToPageAction("Main"));

            Assert.Single(state.NavigationStack);
        }

        [Fact]
        public void SuspendAndResumeMarkTheApp()
        {
            var reducer = new NavigationReducer();
            // Suspend also works from a null state.
            var state = reducer.Reduce(null, new SuspendAppAction());
            Assert.True(state.IsAppSuspended);

            state = reducer.Reduce(state, new ResumeAppAction());
            Assert.False(state.IsAppSuspended);
        }

        [Fact]
        public void PermissionGoesThroughGettingToItsAnswer()
        {
            var reducer = new PermissionReducer();
            // The permission state maps each permission to its own operation state; Location is
            // seeded with an Empty status and an Unknown value, and the reducer updates that
            // entry.
            IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>> state =
                ImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>>.Empty
                    .Add(RequiredPermission.Location, new AsyncOperationState<PermissionStatus>(StatusName.Empty, PermissionStatus.Unknown));

            state = reducer.Reduce(state, new GetPermissionStartAction(RequiredPermission.Location));
            Assert.Equal(StatusName.Getting, state[RequiredPermission.Location].StatusName);

            // Completion records both the value and the status carried in the action.
            state = reducer.Reduce(state, new GetPermissionCompleteAction(RequiredPermission.Location, PermissionStatus.Denied, null, StatusName.Success));
            Assert.Equal(PermissionStatus.Denied, state[RequiredPermission.Location].Value);
            Assert.Equal(StatusName.Success, state[RequiredPermission.Location].StatusName);
        }

        [Fact]
        public void LocationKeepsLastValueOnTimeoutAndTurnedOff()
        {
            var reducer = new LocationReducer();
            // Any complete GeoLocation works here; the test only needs it to compare equal after
            // the timeout.
            var location = new GeoLocation(19.9, 50.1, 10, null, null, 0, null, DateTime.Now, LocationOrigin.SENSOR);
            var state = new AsyncOperationState<GeoLocation>(StatusName.Empty, null);

            state = reducer.Reduce(state, new GetDeviceLocationStartAction());
            Assert.Equal(StatusName.Getting, state.StatusName);

            state = reducer.Reduce(state, new GetDeviceLocationCompleteAction(location));
            Assert.Equal(StatusName.Success, state.StatusName);

            // A timeout changes the status but keeps the location already held, as the Value
            // assertion shows.
            state = reducer.Reduce(state, new GetDeviceLocationTimeoutAction());
            Assert.Equal(StatusName.Timeout, state.StatusName);
            Assert.Equal(location, state.Value);

            // Turning location off likewise changes only the status.
            state = reducer.Reduce(state, new GetDeviceLocationTurnedOffAction());
            Assert.Equal(StatusName.TurnedOff, state.StatusName);
        }

        [Fact]
        public void MediaAddsRemovesAndReportsFailure()
        {
            var reducer = new DeviceMediaReducer();
            var state = new DeviceMediaState(new List<DeviceMediaInfo>().AsReadOnly(), StatusName.Empty, null);

            // Each completion appends its paths and tags them with that action's provider type.
            state = reducer.Reduce(state, new GetMediaCompleteAction(new[] { "a.jpg", "b.jpg" }, MediaProviderType.Gallery));
            state = reducer.Reduce(state, new GetMediaCompleteAction(new[] { "c.jpg" }, MediaProviderType.Camera));
            Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg" }, state.MediaCollection.Select(m => m.Path));
            // Photos already held keep the source they came from.
            Assert.Equal(new[] { MediaProviderType.Gallery, MediaProviderType.Gallery, MediaProviderType.Camera },
                state.MediaCollection.Select(m => m.ProviderType));

            // Removal is by path and keeps the remaining photos in their order.
            state = reducer.Reduce(state, new RemovePhotoAction("b.jpg"));
            Assert.Equal(new[] { "a.jpg", "c.jpg" }, state.MediaCollection.Select(m => m.Path));

            // A failure sets the Error status and message but keeps both photos still held.
            state = reducer.Reduce(state, new GetMediaFailedAction("too big"));
            Assert.Equal(StatusName.Error, state.StatusName);
            Assert.Equal("too big", state.ErrorMessage);
            Assert.Equal(2, state.MediaCollection.Count);

            // Once a report is sent, the collection is emptied.
            state = reducer.Reduce(state, new MediaSendCompleteAction());
            Assert.Empty(state.MediaCollection);
        }

        [Fact]
        public void NotificationsQueueOnceByIdAndHideTheOldest()
        {
            var reducer = new NotificationReducer();
            var state = new NotificationState(new Queue<Notification>());

            // The first two notifications share id 1, so only the first is queued and "again"
            // never appears.
            state = reducer.Reduce(state, new ShowNotificationAction(new Notification(1, "first", NotificationType.Error)));
            state = reducer.Reduce(state, new ShowNotificationAction(new Notification(1, "again", NotificationType.Error)));
            state = reducer.Reduce(state, new ShowNotificationAction(new Notification(2, "second", NotificationType.Error)));
            Assert.Equal(new[] { "first", "second" }, state.NotificationsQueue.Select(n => n.Message));

            // Hide removes the oldest notification, leaving only the second.
            state = reducer.Reduce(state, new HideNotificationAction());
            Assert.Equal("second", state.NotificationsQueue.Single().Message);
        }
    }

    public class DeviceActionCreatorTests
    {
        /// <summary>
        /// One state object serves both container interfaces; its properties start as null, and
        /// each test casts it to the interface its creator expects.
        /// </summary>
        private class DeviceState : IPermissionStateContainer, IDeviceMediaStateContainer
        {
            public IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>> PermissionState { get; set; }
            public DeviceMediaState DeviceMediaState { get; set; }
        }

        /// <summary>
        /// Hands back whatever list the test put in Files, so each run can offer a different pick.
        /// </summary>
        private class Picker : IPhotoPicker
        {
            public List<string> Files;
            public Task<List<string>> PickPhotosFromGalleryAsync() => Task.FromResult(Files);
        }

        /// <summary>
        /// Runs a creator with a dispatch that records and returns each action and a getState that
        /// always returns state. Wait blocks until the creator's task ends, so the list is
        /// complete, and any exception surfaces wrapped in an AggregateException.
        /// </summary>
        private static List<IAction> Run<TState>(AsyncActionsCreator<TState> creator, TState state)
        {
            var actions = new List<IAction>();
            creator(action => { actions.Add(action); return action; }, () => state).Wait();
            return actions;
        }

        public DeviceActionCreatorTests()
        {
            // xUnit builds a new instance for each test, so every test registers its own thread id
            // with ThreadUtils before any creator runs.
            ThreadUtils.Initialize(Environment.CurrentManagedThreadId);
        }

        [Fact]
        public void CheckPermissionAsksAgainWhenNotGrantedAndReportsTheAnswer()
        {
            // DEVICE_DENY makes the device refuse Location for the duration of the using block.
            using (new DeviceEnvironment().Set("DEVICE_DENY", "Location"))
            {
                var actions = Run(new CheckPermissionActionCreator(new CrossPermissionsWrapper()).CheckPermission(RequiredPermission.Location, RequiredPermission.Camera),
                    (IPermissionStateContainer)new DeviceState());

                // Only the completion actions are checked: Location ends Denied, while Camera,
                // which is not denied, ends Granted.
                var completes = actions.OfType<GetPermissionCompleteAction>().ToDictionary(a => a.RequiredPermission, a => a.PermissionStatus);
                Assert.Equal(PermissionStatus.Denied, completes[RequiredPermission.Location]);
                Assert.Equal(PermissionStatus.Granted, completes[RequiredPermission.Camera]);
            }
        }

        [Fact]
        public void TakePhotoBranches()
        {
            var creator = new DeviceMediaActionCreator(new Picker(), new CrossPermissionsWrapper());
            var state = (IDeviceMediaStateContainer)new DeviceState();
            // Setting DEVICE_CAMERA to null gives a device without a camera.
            using (var environment = new DeviceEnvironment().Set("DEVICE_CAMERA", null))
            {
                Assert.Equal("Camera is not available on your device.", Run(creator.TakePhotoAsync(), state).OfType<GetMediaFailedAction>().Single().ErrorMessage);

                // With a camera file present but the camera permission denied, the message
                // changes; Set returns the environment, so the calls chain.
                environment.Set("DEVICE_CAMERA", TestFiles.PlainJpeg()).Set("DEVICE_DENY", "Camera");
                Assert.StartsWith("Camera is not access", Run(creator.TakePhotoAsync(), state).OfType<GetMediaFailedAction>().Single().ErrorMessage);

                environment.Set("DEVICE_DENY", null);
                // With nothing denied, the camera yields a single completion whose one path is an
                // existing file tagged Camera.
                var taken = Run(creator.TakePhotoAsync(), state).OfType<GetMediaCompleteAction>().Single();
                Assert.True(File.Exists(taken.PhotoPaths.Single()));
                Assert.Equal(MediaProviderType.Camera, taken.ProviderType);
            }
        }

        [Fact]
        public void PickedPhotosAreRefusedWhenOneIsTooBigOrUnreadable()
        {
            var picker = new Picker();
            var creator = new DeviceMediaActionCreator(picker, new CrossPermissionsWrapper());
            var state = (IDeviceMediaStateContainer)new DeviceState();
            var big = Path.Combine(Repo.NewFolder(), "big.jpg");
            using (var file = File.Create(big))
            {
                // 21 × 1024 × 1024 = 22,020,096 bytes; SetLength sizes the file without writing
                // any content, which is enough for it to be refused as too big.
                file.SetLength(21 * 1024 * 1024);
            }

            // One valid file and one oversized file: the whole pick fails with a single message.
            picker.Files = new List<string> { TestFiles.PlainJpeg(), big };
            Assert.Equal("Photo is too big.", Run(creator.PickPhotosFromGallery(), state).OfType<GetMediaFailedAction>().Single().ErrorMessage);

            // A path inside a fresh folder that was never created produces the save error.
            picker.Files = new List<string> { Path.Combine(Repo.NewFolder(), "missing.jpg") };
            Assert.Equal("The photo could not be saved.", Run(creator.PickPhotosFromGallery(), state).OfType<GetMediaFailedAction>().Single().ErrorMessage);

            picker.Files = new List<string> { TestFiles.PlainJpeg() };
            var picked = Run(creator.PickPhotosFromGallery(), state).OfType<GetMediaCompleteAction>().Single();
            Assert.Equal(MediaProviderType.Gallery, picked.ProviderType);
        }

        [Fact]
        public async Task PhotoLocationComesFromGpsTags()
        {
            var provider = new PhotoLocationProvider();
            // The values are degrees, minutes and seconds: 50 + 3/60 + 36/3600 = 50.06 and 19 +
            // 56/60 + 24/3600 = 19.94.
            var withGps = TestFiles.GpsJpeg(new[] { 50d, 3d, 36d }, new[] { 19d, 56d, 24d });

            // Results keep the input order, and the plain JPEG without GPS tags gives null in its
            // slot.
            var locations = await provider.GetDeviceGeoLocationFromPhotos(new[] { withGps, TestFiles.PlainJpeg() });

            Assert.Equal(50.06, locations[0].Latitude, 6);
            Assert.Equal(19.94, locations[0].Longitude, 6);
            Assert.Equal(LocationOrigin.PHOTO, locations[0].Origin);
            Assert.Null(locations[1]);
        }
    }

    public class ControlTests
    {
        /// <summary>
        /// Records each swipe direction in the order the recognizer reports it.
        /// </summary>
        private class Swipes : ISwipeGesturesActions
        {
            public readonly List<string> Seen = new List<string>();
            public void OnSwipeLeft(Xamarin.Forms.View view) => Seen.Add("left");
            public void OnSwipeRight(Xamarin.Forms.View view) => Seen.Add("right");
            public void OnSwipeUp(Xamarin.Forms.View view) => Seen.Add("up");
            public void OnSwipeDown(Xamarin.Forms.View view) => Seen.Add("down");
        }

        [Fact]
        public void PanIsTheSwipeOfItsLongerAxis()
        {
            var view = new Xamarin.Forms.ContentView();
            var swipes = new Swipes();
            // The recognizer attaches itself to the view, so the instance does not need to be
            // kept.
            new SwipeGesturesRecognizer(view, swipes);
            // It adds exactly one pan recognizer, and its controller interface lets the test drive
            // a whole gesture.
            var pan = (Xamarin.Forms.IPanGestureController)view.GestureRecognizers.Single();
            // (-30,10) is mostly horizontal and leftward, and (5,-40) mostly vertical and upward;
            // (10,10) has equal axes, and since only left and up are expected, a tie produces no
            // swipe.
            foreach (var (x, y) in new[] { (-30.0, 10.0), (5.0, -40.0), (10.0, 10.0) })
            {
                pan.SendPanStarted(view, 1);
                pan.SendPan(view, x, y, 1);
                pan.SendPanCompleted(view, 1);
            }
            Assert.Equal(new[] { "left", "up" }, swipes.Seen);
        }

        [Fact]
        public void CircleButtonTapRunsTheCommandLastSetOnce()
        {
            var button = new CircleButton();
            var runs = new List<string>();
            button.ButtonCommand = new Xamarin.Forms.Command(() => runs.Add("first"));
            button.ButtonCommand = new Xamarin.Forms.Command(() => runs.Add("second"));
            // Every tap recognizer on the frame at Children[1] is executed, so a stale or
            // duplicated recognizer would show up in runs.
            foreach (var tap in ((Xamarin.Forms.Frame)button.Children[1]).GestureRecognizers.OfType<Xamarin.Forms.TapGestureRecognizer>())
            {
                tap.Command.Execute(null);
            }
            // Only the command set last ran, and it ran once.
            Assert.Equal(new[] { "second" }, runs);
        }
    }
}
