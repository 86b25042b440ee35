/*
 * Action reporting that getting media failed, carrying the error message text.
 */
using Core.Redux;

namespace Core.Media.Actions
{
    public class GetMediaFailedAction : IAction
    {
        public readonly string ErrorMessage;
        
        public GetMediaFailedAction(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
}
