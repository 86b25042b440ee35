using Core.Redux;

namespace MobileAlert.Incident
{
    /// <summary>
    /// Marks the start of sending; the reducer sets the status to Getting.
    /// </summary>
    public class PostIncidentStartAction : IAction
    {
    }
}
