using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SegaSaturnPatcher.Tests
{
    /// <summary>The rules the jobs rest on: track layout, sector addressing, the IP.BIN patches, XA attributes and CD-DA entries.</summary>
    public class RuleTests
    {
        /// <summary>The CD-ROM EDC: CRC-32 with the reflected polynomial 0xD8018001.</summary>
        public static uint EDC(IEnumerable<byte> data)
        {
            uint edc = 0;
            foreach (var b in data)
            {
                edc ^= b;
                for (int k = 0; k < 8; k++)
                    edc = (edc >> 1) ^ ((edc & 1) != 0 ? 0xD8018001 : 0);
            }
            return edc;
        }

        private static void WriteSectors(string path, int count, int size)
            => File.WriteAllBytes(path, Enumerable.Range(0, count * size).Select(i => (byte)(i / size * 3 + i % size)).ToArray());

        [Fact]
        public void ACueSheetPlacesTracksByFilesPregapsAndIndexes()
        {
            var folder = Disc.NewFolder();
            WriteSectors(Path.Combine(folder, "a.bin"), 20, 2352);
            WriteSectors(Path.Combine(folder, "b.bin"), 30, 2352);
            File.WriteAllText(Path.Combine(folder, "x.cue"), "FILE \"a.bin\" BINARY\n  TRACK 01 MODE2/2352\n    INDEX 01 00:00:00\n"
                + "FILE \"b.bin\" BINARY\n  TRACK 02 AUDIO\n    PREGAP 00:02:00\n    INDEX 01 00:00:00\n"
                + "  TRACK 03 AUDIO\n    INDEX 00 00:00:10\n    INDEX 01 00:00:12\n");
            var sheet = new CueSheet.CueSheet(Path.Combine(folder, "x.cue"));
            Assert.Equal(new[] { (0, 19), (170, 179), (182, 199) }, Enumerable.Range(0, 3).Select(t => (sheet.GetStartSector(t), sheet.GetEndSector(t))));
            Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(sheet.IsAudioTrack));
            var a = File.ReadAllBytes(Path.Combine(folder, "a.bin"));
            var b = File.ReadAllBytes(Path.Combine(folder, "b.bin"));
            Assert.Equal(a.Skip(5 * 2352 + 24).Take(2048), sheet.ReadSectors(5, 1, 2048, 0, false));
            Assert.Equal(b.Skip(12 * 2352).Take(2 * 2352), sheet.ReadSectors(182, 2, 2352, 182, true));
        }

        [Fact]
        public void ACloneCDImageAndABareIsoHaveTheirTracks()
        {
            var folder = Disc.NewFolder();
            WriteSectors(Path.Combine(folder, "x.img"), 40, 2352);
            File.WriteAllText(Path.Combine(folder, "x.ccd"), "[CloneCD]\nVersion=3\n[Entry 0]\nPoint=0xa0\n[TRACK 1]\nMODE=1\nINDEX 1=0\n[TRACK 2]\nMODE=0\nINDEX 0=20\nINDEX 1=25\n");
            var clone = new CueSheet.CueSheet(Path.Combine(folder, "x.ccd"));
            Assert.Equal(new[] { (0, 19), (25, 39) }, Enumerable.Range(0, 2).Select(t => (clone.GetStartSector(t), clone.GetEndSector(t))));
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "x.img")).Skip(3 * 2352 + 16).Take(2048), clone.ReadSectors(3, 1, 2048, 0, false));
            var iso = new CueSheet.CueSheet(Disc.Iso);
            Assert.Equal((0, Disc.DataSectors - 1), (iso.GetStartSector(0), iso.GetEndSector(0)));
            Assert.Equal(File.ReadAllBytes(Disc.Iso).Skip(16 * 2048).Take(2048), iso.ReadSectors(16, 1, 2048, 0, false));
        }

        [Fact]
        public void RegionFreeAddsTheMissingAreaCodesBeforeTheCodeThatFollowedThem()
        {
            var ip = new IPBin(Disc.IPBin());
            Assert.True(ip.ContainsXBand());
            ip.RegionFree();
            Assert.Equal("JTUBKAEL", ip.CompatibleAreaSymbols);
            Assert.Equal(0x1800u + 7 * 32, ip.IPSize);
            Assert.Equal("For EUROPE.", System.Text.Encoding.ASCII.GetString(ip.Data, 0xE00 + 6 * 32 + 4, 11));
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, ip.Data.Skip(0xF00).Take(4));
            ip.RegionFree();
            Assert.Equal(0x1800u + 7 * 32, ip.IPSize);
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, ip.Data.Skip(0xF00).Take(4));
            var unpatched = new IPBin(Disc.IPBin());
            unpatched.FastBoot();
            Assert.Equal(new byte[] { 0x00, 0x0B, 0x00, 0x09 }, unpatched.Data.Skip(0xE20).Take(4));
            Assert.False(new IPBin(Disc.IPBin()).CompatiblePeripherals.Contains('K'));
        }

        [Fact]
        public void XAAttributesAndCDDAEntriesSurviveABuild()
        {
            var folder = Disc.NewFolder();
            var sscd = Path.Combine(folder, "cdda.sscd");
            Disc.Run(Disc.Cue, "--output", sscd, "--type", "SSCD");
            using (var archive = ZipFile.Open(sscd, ZipArchiveMode.Update))
            {
                var entry = archive.GetEntry("sscd.json");
                JsonNode json;
                using (var stream = entry.Open())
                    json = JsonNode.Parse(stream);
                entry.Delete();
                var sector = Disc.DataSectors + 150;
                json["FileDescriptions"]["\\TRACK02.DA"] = JsonNode.Parse(
                    $"{{\"name\":\"\\\\TRACK02.DA\",\"LBA\":{sector},\"Size\":{Disc.AudioSectors * 2048},\"ExtendedAttributes\":{{\"Attributes\":{0x4111}}}}}");
                json["FileOrder"].AsArray().Add(JsonNode.Parse($"{{\"FullName\":\"\\\\TRACK02.DA\",\"Index\":83,\"XAMode\":{sector}}}"));
                using var writer = new StreamWriter(archive.CreateEntry("sscd.json").Open());
                writer.Write(json.ToJsonString());
            }
            var bin = Path.Combine(folder, "cdda.bin");
            Disc.Run(sscd, "--output", bin, "--type", "BIN");
            var dataSectors = new FileInfo(bin).Length / 2352 - Disc.AudioSectors;
            var output = Disc.Run(Path.ChangeExtension(bin, ".cue"));
            Assert.Contains($"Track 02: AUDIO at {dataSectors}, {Disc.AudioSectors} sectors, CD-DA file \\TRACK02.DA", output);
            Assert.Contains($"\\TRACK02.DA {dataSectors}", output);
            Assert.Equal(0x4111, SelectedCDInfo.Instance.Reader.GetFileInfo("\\TRACK02.DA").ExtendedAttributes.Attributes);
            Assert.Equal(0x8D55, SelectedCDInfo.Instance.Reader.FileDescriptions["\\DATA"].ExtendedAttributes.Attributes);
            Assert.Equal(1, SelectedCDInfo.GetXAMode("\\0.BIN"));
            Assert.Equal(-1, SelectedCDInfo.GetXAMode("\\NONE.BIN"));
        }
    }
}
