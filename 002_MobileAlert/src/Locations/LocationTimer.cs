namespace MobileAlert.Locations
{
    using System;
    using System.Timers;

    using Core.Location;
    using Core.Redux;
    using MobileAlert.Common;

    using Xamarin.Forms;

    /// <summary>
    /// Timer for the frequent updating.
    /// </summary>
    public class LocationTimer : ITimer
    {
        /// <summary>
        /// Holds timer elapsed event handler.
        /// </summary>
        public static EventHandler<ElapsedEventArgs> LocationTimerElapsed;

        /// <summary>
        /// a timer
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Gets the GetDeviceLocationActionCreator.
        /// </summary>
        /// <value>The GetDeviceLocationActionCreator.</value>
        private IGetDeviceLocationActionCreator GetDeviceLocationActionCreator { get; }

        /// <summary>
        /// Application store
        /// </summary>
        private IStore<IApplicationState> ApplicationStore { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationTimer"/> class.
        /// </summary>
        /// <param name="applicationStore">Application store.</param>
        /// <param name="getDeviceLocationActionCreator">getDeviceLocationActionCreator</param> 
        public LocationTimer(IStore<IApplicationState> applicationStore, IGetDeviceLocationActionCreator getDeviceLocationActionCreator)
        {
            this.ApplicationStore = applicationStore ?? throw new ArgumentNullException(nameof(LocationTimer));
            this.GetDeviceLocationActionCreator = getDeviceLocationActionCreator ?? throw new ArgumentNullException(nameof(GetDeviceLocationActionCreator));
            this.timer = new Timer();
        }

        /// <summary>
        /// Start the timer
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S2696:Instance members should not write to \'static\' fields", Justification = "OnLocationTimeEvent is an event handling function")]
        public void Start()
        {
            // While the media status is Getting, Start does nothing, so the timer keeps whatever
            // state it had before the photo was asked for.
            if (this.ApplicationStore.GetState().DeviceMediaState.StatusName == StatusName.Getting)
            {
                // Shouldn't be able to start the timer on victim screen, so return without starting it.
                return;
            }

            // Request a position immediately so callers need not wait the first five-second
            // interval; this call passes null sender and args to listeners.
            this.OnLocationTimeEvent(null, null);
            // Removing before adding keeps exactly one subscription, so repeated Start calls never
            // make each tick fire the handler twice.
            this.timer.Elapsed -= this.OnLocationTimeEvent;
            this.timer.Elapsed += this.OnLocationTimeEvent;
            // Interval is in milliseconds: 5000 means one request every five seconds after the
            // immediate one.
            this.timer.Interval = 5000;
            this.timer.Enabled = true;
        }

        /// <summary>
        /// Stop the timer
        /// </summary>
        public void Stop()
        {
            // Do not stop while the media status is Getting
            if (this.ApplicationStore.GetState().DeviceMediaState.StatusName == StatusName.Getting)
            {
                // Shouldn't be able to stop the timer on victim screen, so return without stopping it.
                return;
            }

            // Stop leaves the Elapsed subscription in place; a later Start reuses it without
            // adding a second.
            this.timer.Stop();
        }

        /// <summary>
        /// Determine if the timer is currently running.
        /// </summary>
        /// <returns>Bool indicating if the timer is enabled.</returns>
        public bool IsEnabled()
        {
            return this.timer.Enabled;
        }

        /// <summary>
        /// On the timer elapse update the location for incident symbol.
        /// </summary>
        /// <param name="source">Source of the event</param>
        /// <param name="elapsedEventArgs">args for event</param>
        private void OnLocationTimeEvent(object source, ElapsedEventArgs elapsedEventArgs)
        {
            // Listeners are notified before the location request is queued, on the timer's thread,
            // not the UI thread.
            LocationTimerElapsed?.Invoke(source, elapsedEventArgs);

            // System.Timers raises Elapsed on a thread-pool thread; dispatching is marshalled to
            // the main thread so store updates happen there.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.ApplicationStore.Dispatch(this.GetDeviceLocationActionCreator.RequestDeviceLocation());
            });
        }
    }
}
