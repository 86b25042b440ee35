/*
 * Store contract: dispatch actions, read the current state, and subscribe to state changes as an
 * observable.
 */
using System;

namespace Core.Redux
{
    public interface IStore<out TState> : IObservable<TState>
    {
        IAction Dispatch(IAction action);
        TState GetState();
    }
}
