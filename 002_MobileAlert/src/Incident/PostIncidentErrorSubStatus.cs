/*
 * Narrows an incident-post failure to media, data or media geolocation; None means no sub-status.
 */
namespace MobileAlert.Incident
{
    public enum PostIncidentErrorSubStatus
    {
        None,
        MediaSendFailed,
        DataSendFailed,
        MediaGeolocationFailed
    }
}
