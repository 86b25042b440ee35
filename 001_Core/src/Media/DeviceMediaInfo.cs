/*
 * Pairs a media file path with the provider it came from; DeviceMediaReducer creates these and
 * matches entries by Path.
 */
namespace Core.Media
{
    using Plugin.Media.Abstractions;

    public class DeviceMediaInfo
    {
        public readonly string Path;
        public readonly MediaProviderType ProviderType;

        public DeviceMediaInfo(string path, MediaProviderType providerType)
        {
            Path = path;
            ProviderType = providerType;
        }
    }
}
