// Stand-in for FFImageLoading.Forms: a cached image view and the image service that preloads embedded resources.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// DownsampleToViewSize is only stored here, and the view draws as a plain Image, while
    /// FFImageLoading's CachedImage downsamples the decoded image to the view's size when it is
    /// true.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }
    }

    /// <summary>An image read from an embedded resource named by a resource:// uri.</summary>
    public class EmbeddedResourceImageSource : ImageSource
    {
        public EmbeddedResourceImageSource(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }

    public interface ICacheKeyFactory
    {
        string GetKey(ImageSource imageSource, object bindingContext);
    }
}

namespace FFImageLoading.Forms.Args
{
    public class SuccessEventArgs : EventArgs
    {
    }
}

namespace FFImageLoading.Work
{
    public interface IDataResolver
    {
        Task<Stream> Resolve(Stream data);
    }

    public class TaskParameter
    {
        internal TaskParameter(string resourceName, Assembly assembly)
        {
            ResourceName = resourceName;
            Assembly = assembly;
        }

        public string ResourceName { get; }
        public Assembly Assembly { get; }
        public IDataResolver CustomDataResolver { get; internal set; }
        public string CustomCacheKey { get; internal set; }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        private readonly ConcurrentDictionary<string, byte[]> cache = new ConcurrentDictionary<string, byte[]>();

        public TaskParameter LoadEmbeddedResource(string resourceName, Assembly assembly)
        {
            return new TaskParameter(resourceName, assembly);
        }

        /// <summary>The preloaded bytes under a cache key, or null.</summary>
        public byte[] GetCached(string key)
        {
            return cache.TryGetValue(key, out var bytes) ? bytes : null;
        }

        internal async Task LoadAsync(TaskParameter parameter)
        {
            using (var resource = parameter.Assembly.GetManifestResourceStream(parameter.ResourceName)
                                  ?? throw new FileNotFoundException(parameter.ResourceName))
            using (var data = parameter.CustomDataResolver == null
                       ? resource
                       : await parameter.CustomDataResolver.Resolve(resource))
            using (var copy = new MemoryStream())
            {
                await data.CopyToAsync(copy);
                cache[parameter.CustomCacheKey ?? parameter.ResourceName] = copy.ToArray();
            }
        }
    }

    public static class TaskParameterExtensions
    {
        public static TaskParameter WithCustomDataResolver(this TaskParameter parameter, IDataResolver resolver)
        {
            parameter.CustomDataResolver = resolver;
            return parameter;
        }

        public static TaskParameter CacheKey(this TaskParameter parameter, string key)
        {
            parameter.CustomCacheKey = key;
            return parameter;
        }

        public static Task PreloadAsync(this TaskParameter parameter)
        {
            return ImageService.Instance.LoadAsync(parameter);
        }
    }
}
