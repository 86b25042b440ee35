/*
 * Middleware receives the store and returns a wrapper that turns the next dispatcher into a new
 * one.
 */
using System;

namespace Core.Redux
{
    public delegate Func<Dispatcher, Dispatcher> Middleware<TState> (IStore<TState> store);
}
