/*
 * Compresses an image stream by a given integer amount and returns the result as a stream.
 */
using System.IO;

namespace EZCompress1.Plugin.Abstractions
{
    public interface IEZCompress1
    {
        Stream compressImage(Stream _image, int _compressAmount);
    }
}
