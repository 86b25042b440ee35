using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Redux
{
    /// <summary>
    /// Holds the state and runs each dispatched action through the middleware and the reducer. A new
    /// subscriber gets the current state at once, then every state after a dispatch. Dispatch may be
    /// called from any thread: reducing is serialised, subscribers are told outside the lock.
    /// </summary>
    public class Store<TState> : IStore<TState>
    {
        private readonly object syncRoot = new object();
        private readonly Reducer<TState> reducer;
        private readonly Dispatcher dispatcher;
        private readonly List<IObserver<TState>> observers = new List<IObserver<TState>>();
        private TState lastState;

        public Store(Reducer<TState> reducer, TState initialState = default(TState), params Middleware<TState>[] middlewares)
        {
            this.reducer = reducer ?? throw new ArgumentNullException(nameof(reducer));
            lastState = initialState;

            // The first middleware is the outermost: it sees each action first.
            Dispatcher next = InnerDispatch;
            foreach (var middleware in Enumerable.Reverse(middlewares ?? new Middleware<TState>[0]))
            {
                next = middleware(this)(next);
            }

            dispatcher = next;
        }

        public IAction Dispatch(IAction action)
        {
            return dispatcher(action);
        }

        public TState GetState()
        {
            lock (syncRoot)
            {
                return lastState;
            }
        }

        public IDisposable Subscribe(IObserver<TState> observer)
        {
            TState state;
            lock (syncRoot)
            {
                observers.Add(observer);
                state = lastState;
            }

            observer.OnNext(state);
            return new Subscription(this, observer);
        }

        private IAction InnerDispatch(IAction action)
        {
            TState state;
            IObserver<TState>[] toNotify;
            lock (syncRoot)
            {
                lastState = reducer(lastState, action);
                state = lastState;
                toNotify = observers.ToArray();
            }

            foreach (var observer in toNotify)
            {
                observer.OnNext(state);
            }

            return action;
        }

        private class Subscription : IDisposable
        {
            private readonly Store<TState> store;
            private readonly IObserver<TState> observer;

            public Subscription(Store<TState> store, IObserver<TState> observer)
            {
                this.store = store;
                this.observer = observer;
            }

            public void Dispose()
            {
                lock (store.syncRoot)
                {
                    store.observers.Remove(observer);
                }
            }
        }
    }
}
