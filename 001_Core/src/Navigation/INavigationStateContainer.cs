/*
 * Implemented by app state types exposing the navigation state slice.
 */
namespace Core.Navigation
{
    public interface INavigationStateContainer
    {
        NavigationState NavigationState { get; }
    }
}
