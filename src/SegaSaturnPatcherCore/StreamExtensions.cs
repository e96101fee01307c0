using System.IO;
using System.IO.Compression;

namespace SegaSaturnPatcher
{
    public static class StreamExtensions
    {
        public static byte[] ReadBytes(this Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0, n;
            while (read < count && (n = stream.Read(buffer, read, count - read)) > 0)
                read += n;
            return buffer;
        }

        public static byte[] ReadAllBytes(this ZipArchiveEntry entry)
        {
            using var stream = entry.Open();
            return stream.ReadBytes((int)entry.Length);
        }
    }
}
