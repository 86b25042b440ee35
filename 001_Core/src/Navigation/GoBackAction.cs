/*
 * Requests one page back; NavigationReducer pops unless only the bottom entry remains.
 */
namespace Core.Navigation
{
    using Core.Redux;

    public class GoBackAction : IAction
    {
        public GoBackAction()
        {
        }
    }
}
