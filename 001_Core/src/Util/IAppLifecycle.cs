/*
 * Contract with one call to suspend the application.
 */
namespace Core.Util
{
    public interface IAppLifecycle
    {
        void SuspendApplication();
    }
}
