using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SegaSaturnPatcher.ISO9660
{
    /// <summary>
    /// Writes the selected disc's data track as an ISO 9660 image: the IP.BIN in the system area,
    /// the volume descriptor, the path tables, the directories with their CD-XA fields, then the
    /// files in DriveFileOrder order. A file whose XA mode names a track's sector is a CD-DA entry
    /// that points at where that track stands after the data track.
    /// </summary>
    internal class ISOBuilder
    {
        private class Node
        {
            public FileDescription Description;
            public string IsoName;
            public Node Parent;
            public List<Node> Children = new List<Node>();
            public int Number;
            public uint LBA;
            public uint Size;
        }

        private readonly SelectedCDInfo info;
        private readonly Dictionary<string, Node> nodes = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Node> directories = new List<Node>();
        private readonly List<Node> files = new List<Node>();
        private readonly byte[] date;
        private readonly bool xa;
        private int pathTableSize;

        /// <summary>Where each track after the first starts on the new disc.</summary>
        public List<uint> TrackStarts { get; } = new List<uint>();
        public uint Sectors { get; private set; }
        /// <summary>The files whose bytes the data track holds, by disc path: all but the CD-DA entries that point at a track.</summary>
        public IEnumerable<string> FileNames => files.Select(f => f.Description.name);

        public ISOBuilder(SelectedCDInfo info)
        {
            this.info = info;
            var now = DateTime.UtcNow;
            date = new byte[] { (byte)(now.Year - 1900), (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, (byte)now.Second, 0 };
            var descriptions = info.FileDescriptions ?? info.Reader.FileDescriptions;
            xa = descriptions.Values.Any(d => d.ExtendedAttributes != null);
            var root = new Node { IsoName = "\0", Number = 1 };
            root.Parent = root;
            nodes[""] = root;
            foreach (var description in descriptions.Values.OrderBy(d => d.name.Count(c => c == '\\')))
            {
                var parent = nodes[description.name.Substring(0, description.name.LastIndexOf('\\'))];
                var node = new Node
                {
                    Description = description,
                    Parent = parent,
                    IsoName = Path.GetFileName(description.name.Replace('\\', '/')) + (description.IsDirectory ? "" : ";1"),
                    Size = description.Size
                };
                parent.Children.Add(node);
                nodes[description.name] = node;
            }
            Layout();
        }

        private void Layout()
        {
            for (var queue = new Queue<Node>(new[] { nodes[""] }); queue.Count > 0;)
            {
                var directory = queue.Dequeue();
                directory.Number = directories.Count + 1;
                directories.Add(directory);
                directory.Children = directory.Children.OrderBy(c => c.IsoName, StringComparer.Ordinal).ToList();
                foreach (var child in directory.Children.Where(c => c.Description.IsDirectory))
                    queue.Enqueue(child);
                pathTableSize += 8 + directory.IsoName.Length + directory.IsoName.Length % 2;
                int size = 0;
                foreach (var length in new[] { 1, 1 }.Concat(directory.Children.Select(c => c.IsoName.Length)).Select(RecordLength))
                    size = (size % 2048 + length > 2048 ? (size / 2048 + 1) * 2048 : size) + length;
                directory.Size = (uint)SectorsOf(size) * 2048;
            }
            uint lba = 18 + 2 * SectorsOf(pathTableSize);
            foreach (var directory in directories)
            {
                directory.LBA = lba;
                lba += directory.Size / 2048;
            }
            var order = info.DriveFileOrder;
            foreach (var entry in order.Where(o => nodes.ContainsKey(o.FullName)).Select(o => nodes[o.FullName])
                .Concat(nodes.Values.Where(n => n.Description != null && !n.Description.IsDirectory).OrderBy(n => n.Description.LBA)).Distinct())
            {
                if (order.Any(o => o.XAMode > 1 && string.Equals(o.FullName, entry.Description.name, StringComparison.OrdinalIgnoreCase)
                    && info.XATracks.Any(t => t.Sector == o.XAMode)))
                    continue;
                entry.LBA = lba;
                lba += SectorsOf((int)entry.Size);
                files.Add(entry);
            }
            Sectors = lba;
            foreach (var track in info.XATracks)
            {
                TrackStarts.Add(lba);
                foreach (var o in order.Where(o => o.XAMode == track.Sector && nodes.ContainsKey(o.FullName)))
                    nodes[o.FullName].LBA = lba;
                lba += track.Length;
            }
        }

        private static uint SectorsOf(int size) => (uint)((size + 2047) / 2048);

        private int RecordLength(int nameLength) => 33 + nameLength + (nameLength % 2 == 0 ? 1 : 0) + (xa ? 14 : 0);

        private static void Both(byte[] data, int offset, uint value)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
            BitConverter.GetBytes(value).Reverse().ToArray().CopyTo(data, offset + 4);
        }

        private byte[] Record(Node node, string name)
        {
            var record = new byte[RecordLength(name.Length)];
            var isDirectory = node.Description?.IsDirectory ?? true;
            record[0] = (byte)record.Length;
            Both(record, 2, node.LBA);
            Both(record, 10, node.Size);
            date.CopyTo(record, 18);
            record[25] = (byte)((isDirectory ? 2 : 0) | (node.Description?.Hidden ?? false ? 1 : 0));
            record[28] = record[31] = 1;
            record[32] = (byte)name.Length;
            Encoding.ASCII.GetBytes(name).CopyTo(record, 33);
            if (xa)
            {
                var attributes = node.Description?.ExtendedAttributes?.Attributes ?? (ushort)(isDirectory ? 0x8D55 : 0x0D55);
                int offset = record.Length - 14;
                record[offset + 4] = (byte)(attributes >> 8);
                record[offset + 5] = (byte)attributes;
                record[offset + 6] = (byte)'X';
                record[offset + 7] = (byte)'A';
            }
            return record;
        }

        private byte[] Directory(Node directory)
        {
            var data = new byte[directory.Size];
            int position = 0;
            foreach (var record in new[] { Record(directory, "\0"), Record(directory.Parent, "\u0001") }
                .Concat(directory.Children.Select(c => Record(c, c.IsoName))))
            {
                if (position % 2048 + record.Length > 2048)
                    position = (position / 2048 + 1) * 2048;
                record.CopyTo(data, position);
                position += record.Length;
            }
            return data;
        }

        private byte[] PathTable(bool bigEndian)
        {
            var data = new byte[SectorsOf(pathTableSize) * 2048];
            int position = 0;
            foreach (var directory in directories)
            {
                data[position] = (byte)directory.IsoName.Length;
                var lba = BitConverter.GetBytes(directory.LBA);
                var parent = BitConverter.GetBytes((ushort)directory.Parent.Number);
                (bigEndian ? lba.Reverse().ToArray() : lba).CopyTo(data, position + 2);
                (bigEndian ? parent.Reverse().ToArray() : parent).CopyTo(data, position + 6);
                Encoding.ASCII.GetBytes(directory.IsoName).CopyTo(data, position + 8);
                position += 8 + directory.IsoName.Length + directory.IsoName.Length % 2;
            }
            return data;
        }

        private byte[] VolumeDescriptor()
        {
            var pvd = new byte[2048];
            Encoding.ASCII.GetBytes(new string(' ', 2047)).CopyTo(pvd, 1);
            pvd[0] = 1;
            Encoding.ASCII.GetBytes("CD001\u0001\0SEGA SEGASATURN").CopyTo(pvd, 1);
            Encoding.ASCII.GetBytes((info.PrimaryVolumeDescriptor?.VolumeIdentifier ?? "").PadRight(32).Substring(0, 32)).CopyTo(pvd, 40);
            Array.Clear(pvd, 72, 84);
            Both(pvd, 80, Sectors);
            pvd[120] = pvd[123] = pvd[124] = pvd[127] = 1;
            pvd[129] = 8;
            pvd[130] = 8;
            Both(pvd, 132, (uint)pathTableSize);
            BitConverter.GetBytes(18u).CopyTo(pvd, 140);
            BitConverter.GetBytes(18u + SectorsOf(pathTableSize)).Reverse().ToArray().CopyTo(pvd, 148);
            var root = Record(nodes[""], "\0");
            Array.Copy(root, 0, pvd, 156, 34);
            pvd[156] = 34;
            for (int i = 813; i < 881; i += 17)
            {
                Encoding.ASCII.GetBytes(new string('0', 16)).CopyTo(pvd, i);
                pvd[i + 16] = 0;
            }
            pvd[881] = 1;
            Array.Clear(pvd, 882, 2048 - 882);
            if (xa)
                Encoding.ASCII.GetBytes("CD-XA001").CopyTo(pvd, 1024);
            return pvd;
        }

        /// <summary>Writes the data track; each sector is 2048 bytes.</summary>
        public void Write(Stream output)
        {
            output.Write(info.IPBin.Data, 0, info.IPBin.Data.Length);
            output.Write(VolumeDescriptor());
            var terminator = new byte[2048];
            terminator[0] = 255;
            Encoding.ASCII.GetBytes("CD001\u0001").CopyTo(terminator, 1);
            output.Write(terminator);
            output.Write(PathTable(false));
            output.Write(PathTable(true));
            foreach (var directory in directories)
                output.Write(Directory(directory));
            foreach (var file in files)
            {
                var data = info.ReadAllBytes(file.Description.name);
                output.Write(data);
                output.Write(new byte[SectorsOf(data.Length) * 2048 - data.Length]);
            }
        }
    }
}
