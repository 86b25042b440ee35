/*
 * Contract with a single parameterless Navigate call.
 */
namespace Core.Navigation
{
    public interface INavigationService
    {
        void Navigate();
    }
}
