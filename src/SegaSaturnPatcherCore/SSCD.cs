using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using SegaSaturnPatcher.ISO9660;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// The product's own archive of a disc: a zip file holding the disc's files under their disc paths
    /// (FOLDER/FILE.BIN), the IP.BIN as ip.bin, each track after the first as track02.bin, track03.bin, …
    /// in raw 2352-byte sectors, and sscd.json with what the files do not tell: the volume identifier,
    /// ShortName, the XA tracks, each file's and folder's description and the file order.
    /// The entries of its own are in lower case, which ISO 9660 names are not.
    /// </summary>
    public class SSCD
    {
        private class Contents
        {
            public string VolumeIdentifier { get; set; }
            public bool ShortName { get; set; }
            public List<XATrack> XATracks { get; set; }
            public Dictionary<string, FileDescription> FileDescriptions { get; set; }
            public List<CDDriveFileOrder> FileOrder { get; set; }
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        private readonly ZipArchive archive;
        private readonly Contents contents;

        public IPBin IPBin { get; }
        public List<XATrack> XATracks => contents.XATracks;
        public bool ShortName => contents.ShortName;
        public Dictionary<string, FileDescription> FileDescriptions { get; }

        public SSCD(string file)
        {
            archive = ZipFile.OpenRead(file);
            contents = JsonSerializer.Deserialize<Contents>(archive.GetEntry("sscd.json").ReadAllBytes(), Options);
            FileDescriptions = new Dictionary<string, FileDescription>(contents.FileDescriptions, StringComparer.OrdinalIgnoreCase);
            IPBin = new IPBin(archive.GetEntry("ip.bin").ReadAllBytes());
            for (int i = 0; i < XATracks.Count; i++)
            {
                var entry = archive.GetEntry(TrackEntry(i));
                XATracks[i].Read = () => entry.ReadAllBytes();
            }
        }

        private static string TrackEntry(int index) => $"track{index + 2:D2}.bin";

        private static string EntryName(string discPath) => discPath.TrimStart('\\').Replace('\\', '/');

        public PrimaryVolumeDescriptor ToPrimaryVolumeDescriptor() => new PrimaryVolumeDescriptor { VolumeIdentifier = contents.VolumeIdentifier };

        public List<CDDriveFileOrder> GetFileOrders() => contents.FileOrder;

        public ZipArchiveEntry GetEntry(string filename)
            => FileDescriptions.TryGetValue(CDReader.DiscPath(filename), out var description) ? archive.GetEntry(EntryName(description.name)) : null;

        public Dictionary<string, FileDescription> Extract(string savePath, bool keepHidden)
            => CDReader.Extract(FileDescriptions, name => GetEntry(name).ReadAllBytes(), "", savePath, keepHidden);

        public void ExtractFolder(string extractPath, string savePath)
            => CDReader.Extract(FileDescriptions, name => GetEntry(name).ReadAllBytes(), CDReader.DiscPath(extractPath), savePath, true);

        /// <summary>Writes the selected disc, with its IP.BIN as it stands now, as an SSCD file.</summary>
        public static void Write(string file, SelectedCDInfo info)
        {
            if (File.Exists(file))
                File.Delete(file);
            var descriptions = info.FileDescriptions ?? info.Reader.FileDescriptions;
            using var archive = ZipFile.Open(file, ZipArchiveMode.Create);
            foreach (var name in new ISOBuilder(info).FileNames)
                Add(archive, EntryName(name), info.ReadAllBytes(name));
            Add(archive, "ip.bin", info.IPBin.Data);
            for (int i = 0; i < info.XATracks.Count; i++)
                Add(archive, TrackEntry(i), info.XATracks[i].ReadAllBytes());
            Add(archive, "sscd.json", JsonSerializer.SerializeToUtf8Bytes(new Contents
            {
                VolumeIdentifier = info.PrimaryVolumeDescriptor?.VolumeIdentifier,
                ShortName = info.ShortName,
                XATracks = info.XATracks,
                FileDescriptions = descriptions,
                FileOrder = info.DriveFileOrder
            }, Options));
        }

        private static void Add(ZipArchive archive, string name, byte[] data)
        {
            using var stream = archive.CreateEntry(name).Open();
            stream.Write(data, 0, data.Length);
        }
    }
}
