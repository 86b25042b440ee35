/*
 * Signature of dispatch: it takes an action and returns an action.
 */
namespace Core.Redux
{
    public delegate IAction Dispatcher(IAction action);
}
