/*
 * Replaces the whole navigation stack with PageName as its only entry.
 */
using Core.Redux;

namespace Core.Navigation
{
    public class GoToRootAction : IAction
    {
        public string PageName { get; private set; }

        public GoToRootAction(string pageName)
        {
            PageName = pageName;
        }
    }
}
