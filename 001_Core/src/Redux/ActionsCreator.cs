/*
 * Thunk delegates given dispatch and a state getter; the async form returns a Task to await.
 */
using System;
using System.Threading.Tasks;

namespace Core.Redux
{
    public delegate void ActionsCreator<TState>(Dispatcher dispatcher, Func<TState> getState);
    
    public delegate Task AsyncActionsCreator<in TState>(Dispatcher dispatcher, Func<TState> getState);
}
