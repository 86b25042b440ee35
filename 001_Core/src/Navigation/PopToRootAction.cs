/*
 * Asks NavigationReducer to pop the stack down to its bottom entry.
 */
namespace Core.Navigation
{
    using Core.Redux;

    public class PopToRootAction : IAction
    {
        public PopToRootAction()
        {
        }
    }
}
