using Core.Redux;

namespace MobileAlert.Incident
{
    public class ClearIncidentAction : IAction
    {
    }

    /// <summary>
    /// Clears the incident but keeps its comment.
    /// </summary>
    public class ClearIncidentPersistCommentAction : ClearIncidentAction
    {
    }
}
