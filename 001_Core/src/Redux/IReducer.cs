/*
 * Interface form of a reducer: previous state plus action gives the next state.
 */
namespace Core.Redux
{
    public interface IReducer<T>
    {
        T Reduce(T previousState, IAction action);
    }
}
