/*
 * Immutable pair of strings describing the device: the runtime platform name and the idiom, both
 * fixed at construction.
 */
namespace Core.DeviceInfo
{
    public class DeviceInfo
    {
        public string RuntimePlatform { get; }
        
        public string Idiom { get; }
        
        public DeviceInfo(string runtimePlatform, string idiom)
        {
            RuntimePlatform = runtimePlatform;
            Idiom = idiom;
        }
    }
}
