using System;
using System.Text.Json.Serialization;

namespace SegaSaturnPatcher.ISO9660
{
    public class PrimaryVolumeDescriptor
    {
        public string VolumeIdentifier { get; set; }
    }

    /// <summary>The CD-XA system-use field of a directory record.</summary>
    public class ExtendedAttributes
    {
        /// <summary>The attribute word: 0x0800 form 1, 0x1000 form 2, 0x4000 CD-DA, 0x8000 directory, low bits the permissions.</summary>
        public ushort Attributes { get; set; }
        /// <summary>A CD-DA entry has 0x41 in its high byte.</summary>
        [JsonIgnore] public bool IsCDDA => Attributes >> 8 == 65;
    }

    /// <summary>A file or folder of the disc, by its disc path such as \FOLDER\FILE.BIN.</summary>
    public class FileDescription
    {
        public string name;
        public uint LBA;
        public uint Size;
        public bool IsDirectory;
        public bool Hidden;
        public ExtendedAttributes ExtendedAttributes;
    }

    /// <summary>A track after the first: its LBA, its length in 2352-byte sectors, and the CD-DA entry that points at it.</summary>
    public class XATrack
    {
        public bool IsMode2 { get; set; }
        public string CDDAFilePath { get; set; } = "";
        public uint Sector { get; set; }
        public uint Length { get; set; }
        internal Func<byte[]> Read { get; set; }

        public byte[] ReadAllBytes() => Read();
    }
}
