// Stand-in for FFImageLoading.Svg.Forms: an SVG image view and the resolver that checks SVG data. No rendering.
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using FFImageLoading.Forms;
using FFImageLoading.Work;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}

namespace FFImageLoading.Svg.Platform
{
    public class SvgDataResolver : IDataResolver
    {
        /// <summary>Parses the data as an SVG document (a malformed one throws) and hands it on as it is.</summary>
        public Task<Stream> Resolve(Stream data)
        {
            var copy = new MemoryStream();
            data.CopyTo(copy);
            copy.Position = 0;
            var root = XDocument.Load(copy).Root;
            if (root == null || root.Name.LocalName != "svg")
            {
                throw new InvalidDataException("Not an SVG document.");
            }

            copy.Position = 0;
            return Task.FromResult<Stream>(copy);
        }
    }
}
