namespace MobileAlert.Locations
{
    using Core.Location;
    using Core.Redux;

    /// <summary>
    /// Set incident latitude and longitude action
    /// </summary>
    public class SetIncidentLocationAction : IAction
    {
        /// <summary>
        /// Gets the location property.
        /// </summary>
        /// <value>The location.</value>
        public GeoLocation Location { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetIncidentLocationAction"/> class.
        /// </summary>
        /// <param name="location">Location.</param>
        public SetIncidentLocationAction(GeoLocation location)
        {
            // The location is stored as given, with no null check, and cannot be changed after
            // construction.
            this.Location = location;
        }
    }
}
