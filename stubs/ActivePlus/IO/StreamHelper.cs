// Stand-in for the maker's ActivePlus library (ActivePlus.IO.StreamHelper): reads a stream to its end.
using System.IO;

namespace ActivePlus.IO
{
    public static class StreamHelper
    {
        public static byte[] GetBytes(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
