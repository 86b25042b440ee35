/*
 * Delegate form of a reducer from previous state and action to next state.
 */
namespace Core.Redux
{
    public delegate TState Reducer<TState>(TState previousState, IAction action);
}
