/*
 * Makes NavigationReducer set IsAppSuspended in NavigationState.
 */
namespace Core.Navigation
{
    using Core.Redux;

    public class SuspendAppAction : IAction
    {
        public SuspendAppAction()
        {
        }
    }
}
