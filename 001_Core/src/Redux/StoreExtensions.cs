/*
 * Lets a store run thunk-style action creators by giving them a Dispatcher bound to
 * store.Dispatch, plus store.GetState.
 */
using System.Threading.Tasks;

namespace Core.Redux
{
    public static class StoreExtensions
    {
        /// <summary>
        /// Returns the creator's task, so callers can await the whole sequence of dispatches.
        /// </summary>
        public static Task Dispatch<TState>(this IStore<TState> store,
            AsyncActionsCreator<TState> actionsCreator)
        {
            return actionsCreator.Invoke(new Dispatcher(store.Dispatch), store.GetState);
        }

        public static void Dispatch<TState>(this IStore<TState> store,
            ActionsCreator<TState> actionsCreator)
        {
            actionsCreator.Invoke(new Dispatcher(store.Dispatch), store.GetState);
        }
    }
}
