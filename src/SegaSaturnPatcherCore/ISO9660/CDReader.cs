using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SegaSaturnPatcher.Helpers;

namespace SegaSaturnPatcher.ISO9660
{
    public class ISOFileInfo
    {
        private readonly Func<byte[]> read;
        public bool Exists { get; }
        public ExtendedAttributes ExtendedAttributes { get; }

        public ISOFileInfo(FileDescription description, Func<byte[]> read)
        {
            Exists = description != null;
            ExtendedAttributes = description?.ExtendedAttributes;
            this.read = read;
        }

        public byte[] ReadAllBytes() => read();
    }

    /// <summary>
    /// Reads an ISO 9660 data track with the CD-XA system-use field of its directory records.
    /// </summary>
    public class CDReader
    {
        private readonly Stream stream;
        public IPBin IPBin { get; }
        public PrimaryVolumeDescriptor PrimaryVolumeDescriptor { get; }
        public Dictionary<string, FileDescription> FileDescriptions { get; } = new(StringComparer.OrdinalIgnoreCase);
        public List<FileDescription> FileOrder => FileDescriptions.Values.Where(f => !f.IsDirectory).ToList();
        public List<XATrack> XATracks { get; } = new List<XATrack>();
        public bool ShortName => FileDescriptions.Values.All(f => IsShortName(f.name.Substring(f.name.LastIndexOf('\\') + 1)));

        public CDReader(Stream stream)
        {
            this.stream = stream;
            IPBin = CDTools.ExtractIPBin(stream);
            var pvd = ReadSectors(16, 2048);
            if (Encoding.ASCII.GetString(pvd, 1, 5) != "CD001")
                throw new InvalidDataException("No ISO 9660 volume descriptor at sector 16.");
            PrimaryVolumeDescriptor = new PrimaryVolumeDescriptor { VolumeIdentifier = Encoding.ASCII.GetString(pvd, 40, 32).TrimEnd() };
            ReadDirectory("", BitConverter.ToUInt32(pvd, 156 + 2), BitConverter.ToUInt32(pvd, 156 + 10));
            if (stream is VCDStream cd)
                foreach (var track in cd.CD.GetTracks().Skip(1))
                {
                    int start = cd.CD.GetStartSector(track), length = cd.CD.GetEndSector(track) - start + 1;
                    bool audio = cd.CD.IsAudioTrack(track);
                    XATracks.Add(new XATrack
                    {
                        IsMode2 = !audio && cd.CD.ReadSectors(start, 1, 2352, start, true)[15] == 2,
                        Sector = (uint)start,
                        Length = (uint)length,
                        CDDAFilePath = FileDescriptions.Values.FirstOrDefault(f => f.LBA == start && (f.ExtendedAttributes?.IsCDDA ?? false))?.name ?? "",
                        Read = () => cd.CD.ReadSectors(start, length, 2352, start, audio)
                    });
                }
        }

        private byte[] ReadSectors(uint lba, uint size)
        {
            stream.Position = lba * 2048L;
            return stream.ReadBytes((int)size);
        }

        private void ReadDirectory(string path, uint lba, uint size)
        {
            var data = ReadSectors(lba, size);
            for (int pos = 0; pos < data.Length;)
            {
                int length = data[pos];
                if (length == 0)
                {
                    pos = (pos / 2048 + 1) * 2048;
                    continue;
                }
                int nameLength = data[pos + 32];
                var name = Encoding.ASCII.GetString(data, pos + 33, nameLength);
                if (nameLength == 1 && name[0] <= 1)
                {
                    pos += length;
                    continue;
                }
                var description = new FileDescription
                {
                    name = path + "\\" + name.Split(';')[0],
                    LBA = BitConverter.ToUInt32(data, pos + 2),
                    Size = BitConverter.ToUInt32(data, pos + 10),
                    IsDirectory = (data[pos + 25] & 2) != 0,
                    Hidden = (data[pos + 25] & 1) != 0
                };
                int xa = pos + 33 + nameLength + (nameLength % 2 == 0 ? 1 : 0);
                if (xa + 14 <= pos + length && data[xa + 6] == 'X' && data[xa + 7] == 'A')
                    description.ExtendedAttributes = new ExtendedAttributes { Attributes = (ushort)(data[xa + 4] << 8 | data[xa + 5]) };
                FileDescriptions[description.name] = description;
                if (description.IsDirectory)
                    ReadDirectory(description.name, description.LBA, description.Size);
                pos += length;
            }
        }

        private static bool IsShortName(string name)
        {
            var dot = name.LastIndexOf('.');
            return dot < 0 ? name.Length <= 8 : dot <= 8 && name.Length - dot - 1 <= 3;
        }

        /// <summary>A disc path as the descriptions key it: \FOLDER\FILE, or "" for the root.</summary>
        public static string DiscPath(string path)
        {
            var trimmed = (path ?? "").Replace('/', '\\').Trim('\\');
            return trimmed == "" ? "" : "\\" + trimmed;
        }

        public ISOFileInfo GetFileInfo(string path)
        {
            FileDescriptions.TryGetValue(DiscPath(path), out var description);
            return new ISOFileInfo(description, () => ReadSectors(description.LBA, description.Size));
        }

        public List<string> GetDirectories(string path)
        {
            var parent = DiscPath(path);
            return FileDescriptions.Values.Where(f => f.IsDirectory && string.Equals(f.name.Substring(0, f.name.LastIndexOf('\\')), parent, StringComparison.OrdinalIgnoreCase))
                .Select(f => f.name).ToList();
        }

        public Dictionary<string, FileDescription> Extract(string savePath, bool keepHidden)
            => Extract(FileDescriptions, path => GetFileInfo(path).ReadAllBytes(), "", savePath, keepHidden);

        public void ExtractFolder(string extractPath, string savePath)
            => Extract(FileDescriptions, path => GetFileInfo(path).ReadAllBytes(), DiscPath(extractPath), savePath, true);

        /// <summary>Writes each file under the disc folder to savePath by its disc path; CD-DA entries hold no data of the track and are only described.</summary>
        internal static Dictionary<string, FileDescription> Extract(Dictionary<string, FileDescription> descriptions, Func<string, byte[]> read,
            string folder, string savePath, bool keepHidden)
        {
            var extracted = new Dictionary<string, FileDescription>(StringComparer.OrdinalIgnoreCase);
            foreach (var description in descriptions.Values.Where(d => d.name.StartsWith(folder + "\\", StringComparison.OrdinalIgnoreCase) && (keepHidden || !d.Hidden)))
            {
                var localPath = Path.Combine(savePath, Path.Combine(description.name.TrimStart('\\').Split('\\')));
                if (description.IsDirectory)
                    Directory.CreateDirectory(localPath);
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                    if (!(description.ExtendedAttributes?.IsCDDA ?? false))
                        File.WriteAllBytes(localPath, read(description.name));
                }
                extracted[description.name] = description;
            }
            return extracted;
        }
    }
}
