/*
 * Minimal timer contract: start, stop, and ask whether it is enabled.
 */
namespace MobileAlert.Common
{
    public interface ITimer
    {
        void Start();
        void Stop();        
        bool IsEnabled();
    }
}
