using System;
using System.IO;
using System.Linq;

namespace SegaSaturnPatcher.Helpers
{
    /// <summary>
    /// A read-only, seekable stream of the 2048-byte user data of a disc's first data track.
    /// </summary>
    public class VCDStream : Stream
    {
        public ICD CD { get; }
        public int TrackStart { get; }
        private readonly long length;
        private long position;

        public VCDStream(ICD cd)
        {
            CD = cd;
            var track = cd.GetTracks().First(t => !cd.IsAudioTrack(t));
            TrackStart = cd.GetStartSector(track);
            length = (long)(cd.GetEndSector(track) - TrackStart + 1) * 2048;
        }

        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => false;
        public override long Length => length;

        public override long Position
        {
            get => position;
            set => position = value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            count = (int)Math.Max(0, Math.Min(count, length - position));
            if (count == 0)
                return 0;
            var first = (int)(position / 2048);
            var sectors = (int)((position + count + 2047) / 2048) - first;
            var data = CD.ReadSectors(TrackStart + first, sectors, 2048, TrackStart, false);
            Array.Copy(data, (int)(position % 2048), buffer, offset, count);
            position += count;
            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            position = origin switch
            {
                SeekOrigin.Current => position + offset,
                SeekOrigin.End => length + offset,
                _ => offset
            };
            return position;
        }

        public override void Flush() { }
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
