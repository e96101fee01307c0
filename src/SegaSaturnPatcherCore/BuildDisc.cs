using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SegaSaturnPatcher.ISO9660;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// The jobs of the command line: open a disc, patch its IP.BIN, print it, extract its files and build it again.
    /// </summary>
    public static class BuildDisc
    {
        public const string Usage = "Usage: SegaSaturnPatcher IMAGE|--drive NAME [--ipbin FILE] [--region-free] [--fast-boot]"
            + " [--extract FOLDER] [--extract-folder DISCFOLDER FOLDER] [--output FILE --type ISO|BIN|CCD|SSCD]";

        public static Task<bool> Parse(string[] args, IOSMethods methods) => Task.Run(() =>
        {
            Settings.Load();
            string image = null, drive = null, ipbin = null, extract = null, folder = null, folderTarget = null, output = null, type = null;
            bool regionFree = false, fastBoot = false;
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => ++i < args.Length ? args[i] : throw new ArgumentException($"{args[i - 1]} needs a value.");
                switch (args[i])
                {
                    case "--drive": drive = Next(); break;
                    case "--ipbin": ipbin = Next(); break;
                    case "--region-free": regionFree = true; break;
                    case "--fast-boot": fastBoot = true; break;
                    case "--extract": extract = Next(); break;
                    case "--extract-folder": folder = Next(); folderTarget = Next(); break;
                    case "--output": output = Next(); break;
                    case "--type": type = Next(); break;
                    default:
                        if (args[i].StartsWith("--") || image != null)
                            throw new ArgumentException($"Unknown option: {args[i]}");
                        image = args[i];
                        break;
                }
            }
            if (image == null && drive == null)
            {
                Console.WriteLine(Usage);
                return false;
            }
            var outputType = OutputType.ISO;
            if (output != null && !Enum.TryParse(type, true, out outputType))
                throw new ArgumentException($"Unknown output type: {type}");
            var outputFolder = output == null ? null : Path.GetDirectoryName(Path.GetFullPath(output));
            if (output != null && !Directory.Exists(outputFolder))
                throw new DirectoryNotFoundException($"Folder not found: {outputFolder}");
            var info = Open(image, drive);

            if (ipbin != null)
                info.UpdateIPBin(File.ReadAllBytes(ipbin));
            if (regionFree)
                info.RegionFree();
            if (fastBoot)
                info.FastBoot();
            Console.Write(Details(info));
            if (extract != null)
            {
                info.Extract(extract);
                Console.WriteLine($"Extracted the files to {extract}");
            }
            if (folder != null)
            {
                info.ExtractFolder(folder, folderTarget);
                Console.WriteLine($"Extracted {folder} to {folderTarget}");
            }
            if (output != null)
                Console.WriteLine($"Written {string.Join(", ", Build(info, output, outputType))}");
            return true;
        });

        /// <summary>Opens a disc image file, or a CD drive by its name or device, as SelectedCDInfo.Instance.</summary>
        public static SelectedCDInfo Open(string image, string drive = null)
        {
            if (image != null && !File.Exists(image))
                throw new FileNotFoundException($"File not found: {image}");
            if (image != null)
                SelectedCDInfo.SelectGame("CD Image", null, image);
            else
                SelectedCDInfo.SelectGame(drive, new DriveInfo(drive), null);
            return SelectedCDInfo.Instance;
        }

        /// <summary>The disc's volume, IP.BIN fields, tracks and files in their disc order with their XA mode.</summary>
        public static string Details(SelectedCDInfo info)
        {
            var details = new StringBuilder();
            details.AppendLine($"Volume: {info.Volume}");
            details.AppendLine($"Hardware: {info.HardwareTitle}");
            details.AppendLine($"Maker ID: {info.MakerID}");
            details.AppendLine($"Product number: {info.ProductNumber}");
            details.AppendLine($"Version: {info.Version}");
            details.AppendLine($"Release date: {info.ReleaseDate}");
            details.AppendLine($"Device information: {info.DeviceInformation}");
            details.AppendLine($"Area symbols: {info.CompatibleAreaSymbols}");
            details.AppendLine($"Peripherals: {info.CompatiblePeripherals}");
            details.AppendLine($"Title: {info.GameTitle}");
            details.AppendLine($"IP size: 0x{info.IPSize:X}");
            details.AppendLine($"Stack-M: 0x{info.StackM:X8}");
            details.AppendLine($"Stack-S: 0x{info.StackS:X8}");
            details.AppendLine($"1st read address: 0x{info.ReadAddress:X8}");
            details.AppendLine($"1st read size: 0x{info.ReadSize:X}");
            details.AppendLine($"Tracks: {info.NumberOfTracks}");
            for (int i = 0; i < info.XATracks.Count; i++)
            {
                var track = info.XATracks[i];
                details.AppendLine($"Track {i + 2:D2}: {(track.IsMode2 ? "MODE2" : "AUDIO")} at {track.Sector}, {track.Length} sectors"
                    + (string.IsNullOrEmpty(track.CDDAFilePath) ? "" : $", CD-DA file {track.CDDAFilePath}"));
            }
            details.AppendLine("Files (order, name, XA mode):");
            foreach (var file in info.DriveFileOrder)
                details.AppendLine($"{file.Index,5} {file.FullName} {file.XAMode}");
            return details.ToString();
        }

        /// <summary>Builds the selected disc, with its IP.BIN as it stands, as output of the type; returns the files written.</summary>
        public static List<string> Build(SelectedCDInfo info, string output, OutputType outputType)
        {
            var name = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(output)), Path.GetFileNameWithoutExtension(output));
            if (outputType == OutputType.SSCD)
            {
                SSCD.Write(name + ".sscd", info);
                return new List<string> { name + ".sscd" };
            }
            var builder = new ISOBuilder(info);
            if (outputType == OutputType.ISO)
            {
                using var iso = File.Create(name + ".iso");
                builder.Write(iso);
                return new List<string> { name + ".iso" };
            }
            var written = new List<string>();
            bool multiTrack = outputType == OutputType.BIN && Settings.MultiTrack;
            var image = outputType == OutputType.CCD ? name + ".img" : multiTrack ? $"{name} (Track 01).bin" : name + ".bin";
            var stream = File.Create(image);
            written.Add(image);
            var tracks = new List<(string file, string mode, uint start)> { (image, "MODE1/2352", 0) };
            try
            {
                using (var data = new MemoryStream())
                {
                    builder.Write(data);
                    data.Position = 0;
                    var ecc = new ECC();
                    for (var sectors = new byte[512 * 2048]; data.Position < data.Length;)
                    {
                        var count = data.Read(sectors, 0, sectors.Length) / 2048 * 2352;
                        stream.Write(ecc.Convert(sectors, 1), 0, count);
                    }
                }
                for (int i = 0; i < info.XATracks.Count; i++)
                {
                    if (multiTrack)
                    {
                        stream.Dispose();
                        stream = File.Create($"{name} (Track {i + 2:D2}).bin");
                        written.Add(stream.Name);
                    }
                    stream.Write(info.XATracks[i].ReadAllBytes());
                    tracks.Add((stream.Name, info.XATracks[i].IsMode2 ? "MODE2/2352" : "AUDIO", builder.TrackStarts[i]));
                }
            }
            finally
            {
                stream.Dispose();
            }
            if (outputType == OutputType.CCD)
            {
                File.WriteAllText(name + ".ccd", CloneCD(tracks, builder.TrackStarts.Count > 0 ? builder.TrackStarts.Last() + info.XATracks.Last().Length : builder.Sectors));
                written.Insert(0, name + ".ccd");
            }
            if (outputType == OutputType.BIN || Settings.CueWithCCD)
            {
                var cue = new StringBuilder();
                for (int i = 0; i < tracks.Count; i++)
                {
                    if (i == 0 || multiTrack)
                        cue.AppendLine($"FILE \"{Path.GetFileName(tracks[i].file)}\" BINARY");
                    cue.AppendLine($"  TRACK {i + 1:D2} {tracks[i].mode}");
                    cue.AppendLine($"    INDEX 01 {MSF(multiTrack ? 0 : tracks[i].start)}");
                }
                File.WriteAllText(name + ".cue", cue.ToString());
                written.Insert(0, name + ".cue");
            }
            return written;
        }

        private static string MSF(uint lba) => $"{lba / 75 / 60:D2}:{lba / 75 % 60:D2}:{lba % 75:D2}";

        /// <summary>A CloneCD control file: the TOC's A0, A1 and A2 points, an entry a track, and the tracks' modes and starts.</summary>
        private static string CloneCD(List<(string file, string mode, uint start)> tracks, uint leadOut)
        {
            var ccd = new StringBuilder($"[CloneCD]\nVersion=3\n[Disc]\nTocEntries={tracks.Count + 3}\nSessions=1\nDataTracksScrambled=0\nCDTextLength=0\n"
                + "[Session 1]\nPreGapMode=1\nPreGapSubC=0\n");
            void Entry(int number, string point, int control, uint pmin, uint psec, uint pframe, long plba)
                => ccd.Append($"[Entry {number}]\nSession=1\nPoint={point}\nADR=0x01\nControl=0x{control:x2}\nTrackNo=0\nAMin=0\nASec=0\nAFrame=0\nALBA=-150\nZero=0\n"
                    + $"PMin={pmin}\nPSec={psec}\nPFrame={pframe}\nPLBA={plba}\n");
            void Point(int number, string point, int control, uint lba)
                => Entry(number, point, control, (lba + 150) / 75 / 60, (lba + 150) / 75 % 60, (lba + 150) % 75, lba);
            bool xa = tracks.Any(t => t.mode.StartsWith("MODE2"));
            Entry(0, "0xa0", 4, 1, xa ? 0x20u : 0u, 0, (1 * 60 + (xa ? 0x20 : 0)) * 75 - 150);
            Entry(1, "0xa1", tracks.Last().mode == "AUDIO" ? 0 : 4, (uint)tracks.Count, 0, 0, tracks.Count * 60 * 75 - 150);
            Point(2, "0xa2", tracks.Last().mode == "AUDIO" ? 0 : 4, leadOut);
            for (int i = 0; i < tracks.Count; i++)
                Point(i + 3, $"0x{i + 1:x2}", tracks[i].mode == "AUDIO" ? 0 : 4, tracks[i].start);
            for (int i = 0; i < tracks.Count; i++)
                ccd.Append($"[TRACK {i + 1}]\nMODE={(tracks[i].mode == "AUDIO" ? 0 : tracks[i].mode[4] - '0')}\nINDEX 1={tracks[i].start}\n");
            return ccd.ToString();
        }
    }
}
