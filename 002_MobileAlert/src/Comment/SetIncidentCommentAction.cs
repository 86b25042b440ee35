/*
 * A store action carrying the new comment text for the report being put together.
 */
using Core.Redux;

namespace MobileAlert.Comment
{
    public class SetIncidentCommentAction : IAction
    {
        public string Comment { get; private set; }

        public SetIncidentCommentAction(string comment)
        {
            Comment = comment;
        }
    }
}
