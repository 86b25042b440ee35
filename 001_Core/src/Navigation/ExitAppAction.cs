/*
 * Signals app exit; NavigationReducer then sets IsAppClosed to true.
 */
namespace Core.Navigation
{
    using Core.Redux;

    public class ExitAppAction : IAction
    {
        public ExitAppAction()
        {
        }
    }
}
