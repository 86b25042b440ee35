/*
 * Makes NavigationReducer clear IsAppSuspended in NavigationState.
 */
namespace Core.Navigation
{
    using Core.Redux;

    public class ResumeAppAction : IAction
    {
        public ResumeAppAction()
        {
        }
    }
}
