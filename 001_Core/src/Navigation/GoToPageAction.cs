/*
 * Requests a push of PageName; Arg becomes NavigationState.Parameter, which NavigationService
 * passes to the page factory.
 */
using Core.Redux;

namespace Core.Navigation
{
    public class GoToPageAction : IAction
    {
        public string PageName { get; private set; }

        public object Arg { get; private set; }

        public GoToPageAction(string pageName, object arg = null)
        {
            PageName = pageName;
            Arg = arg;
        }
    }
}
