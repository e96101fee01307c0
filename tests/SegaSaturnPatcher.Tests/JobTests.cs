using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SegaSaturnPatcher.Tests
{
    /// <summary>Each job of the command line, run through Program.Main as a user would.</summary>
    public class JobTests
    {
        private static string[] Lines(string output, string from) => output.Split(Environment.NewLine).SkipWhile(l => !l.StartsWith(from)).ToArray();

        [Fact]
        public void OpeningACueImagePrintsTheDiscDetails()
        {
            var output = Disc.Run(Disc.Cue);
            Assert.Contains("Volume: TESTGAME", output);
            Assert.Contains("Maker ID: SEGA TP T-999", output);
            Assert.Contains("Product number: T-99901G", output);
            Assert.Contains("Area symbols: U", output);
            Assert.Contains("Peripherals: JX", output);
            Assert.Contains("IP size: 0x1800", output);
            Assert.Contains("1st read address: 0x06004000", output);
            Assert.Contains("Tracks: 2", output);
            Assert.Contains($"Track 02: AUDIO at {Disc.DataSectors + 150}, {Disc.AudioSectors} sectors", output);
            Assert.Contains(@"\DATA\LEVEL1.DAT 1", output);
            Assert.Contains(@"\DATA\MANY\F79.BIN 1", output);
            Assert.EndsWith("Finished." + Environment.NewLine, output);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnIsoAndAFileStandingForADriveOpen(bool drive)
        {
            var output = drive ? Disc.Run("--drive", Disc.Iso) : Disc.Run(Disc.Iso);
            Assert.Contains("Title: TEST GAME", output);
            Assert.Contains("Tracks: 1", output);
            Assert.Contains(@"\SOUND\SE.PCM 1", output);
        }

        [Theory]
        [InlineData("{folder}/a.txt", "CD image currently not supported.")]
        [InlineData("{folder}/missing.cue", "File not found: ")]
        [InlineData("{folder}/a.txt --type", "--type needs a value.")]
        [InlineData("{iso} --bogus", "Unknown option: --bogus")]
        [InlineData("{iso} --output {folder}/x --type FOO", "Unknown output type: FOO")]
        [InlineData("{iso} --output {folder}/none/x --type ISO", "Folder not found: ")]
        public void AFailedRunPrintsItsMessageAndFinished(string args, string message)
        {
            File.WriteAllText(Path.Combine(Disc.Folder, "a.txt"), "not a disc");
            var output = Disc.Run(args.Replace("{folder}", Disc.Folder).Replace("{iso}", Disc.Iso).Split(' '));
            var lines = output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith(message, lines[1]);
            Assert.Equal("Finished.", lines.Last());
            Assert.DoesNotContain("   at ", output);
        }

        [Fact]
        public void AnImageThatFailsToOpenPrintsItsCauseAndLeavesNoDiscSelected()
        {
            var cue = Path.Combine(Disc.NewFolder(), "lost.cue");
            File.WriteAllText(cue, "FILE \"lost.bin\" BINARY\n  TRACK 01 MODE1/2352\n    INDEX 01 00:00:00\n");
            Assert.Contains(Path.ChangeExtension(cue, ".bin"), Disc.Run(cue));
            Assert.Null(SelectedCDInfo.Instance);
        }

        [Fact]
        public void RegionFreeAndFastBootAreInTheBuiltIso()
        {
            var iso = Path.Combine(Disc.NewFolder(), "new.iso");
            Disc.Run(Disc.Cue, "--region-free", "--fast-boot", "--output", iso, "--type", "iso");
            var output = Disc.Run(iso);
            Assert.Contains("Area symbols: JTUBKAEL", output);
            Assert.Contains("IP size: 0x18E0", output);
            Assert.Equal(new byte[] { 0x00, 0x0B, 0x00, 0x09 }, File.ReadAllBytes(iso).Skip(0xF00).Take(4));
            Assert.Equal(Lines(Disc.Run(Disc.Cue), "Files"), Lines(output, "Files"));
            var isoinfo = Process.Start(new ProcessStartInfo("isoinfo", $"-l -i \"{iso}\"") { RedirectStandardOutput = true });
            var listing = isoinfo.StandardOutput.ReadToEnd();
            Assert.Contains("LEVEL1.DAT;1", listing);
            Assert.Contains("F79.BIN;1", listing);
        }

        [Fact]
        public void AReplacementIPBinIsWhatTheBuildWrites()
        {
            var folder = Disc.NewFolder();
            File.WriteAllBytes(Path.Combine(folder, "ip.bin"), Disc.IPBin("T-12345H"));
            Disc.Run(Disc.Iso, "--ipbin", Path.Combine(folder, "ip.bin"), "--output", Path.Combine(folder, "new"), "--type", "ISO");
            Assert.Contains("Product number: T-12345H", Disc.Run(Path.Combine(folder, "new.iso")));
        }

        [Fact]
        public void ExtractionWritesEveryFileAndOneFolder()
        {
            var folder = Disc.NewFolder();
            string all = Path.Combine(folder, "all"), part = Path.Combine(folder, "part");
            Disc.Run(Disc.Cue, "--extract", all, "--extract-folder", "DATA", part);
            Assert.Equal(Disc.Level1, File.ReadAllBytes(Path.Combine(all, "DATA", "LEVEL1.DAT")));
            Assert.Equal("abc", File.ReadAllText(Path.Combine(all, "SOUND", "SE.PCM")));
            Assert.Equal("file 79", File.ReadAllText(Path.Combine(all, "DATA", "MANY", "F79.BIN")));
            Assert.Equal(80, Directory.GetFiles(Path.Combine(all, "DATA", "MANY")).Length);
            Assert.Equal(Disc.Level1, File.ReadAllBytes(Path.Combine(part, "DATA", "LEVEL1.DAT")));
            Assert.False(Directory.Exists(Path.Combine(part, "SOUND")));
        }

        [Fact]
        public void ABinBuildHasRawSectorsAndItsTracksInTheCue()
        {
            var name = Path.Combine(Disc.NewFolder(), "new");
            Disc.Run(Disc.Cue, "--output", name, "--type", "BIN");
            var bin = File.ReadAllBytes(name + ".bin");
            var dataSectors = bin.Length / 2352 - Disc.AudioSectors;
            Assert.Equal(new byte[] { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0x00, 0x02, 0x00, 0x01 }, bin.Take(16));
            Assert.Equal(new byte[] { 0x00, 0x02, 0x01, 0x01 }, bin.Skip(2352 + 12).Take(4));
            Assert.Equal(RuleTests.EDC(bin.Take(2064)), BitConverter.ToUInt32(bin, 2064));
            Assert.Equal("SEGA SEGASATURN", System.Text.Encoding.ASCII.GetString(bin, 16, 15));
            Assert.Contains($"TRACK 02 AUDIO\n    INDEX 01 {Disc.MSF(dataSectors)}", File.ReadAllText(name + ".cue").Replace("\r", ""));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Disc.Folder, "disc.bin")).TakeLast(Disc.AudioSectors * 2352), bin.Skip(dataSectors * 2352));
            var output = Disc.Run(name + ".cue");
            Assert.Contains($"Track 02: AUDIO at {dataSectors}, {Disc.AudioSectors} sectors", output);
            Assert.Equal(Lines(Disc.Run(Disc.Cue), "Files"), Lines(output, "Files"));

            // A track file that is gone by the time of the build fails it, and leaves the image closed.
            var folder = Path.GetDirectoryName(name);
            File.Copy(Disc.Iso, Path.Combine(folder, "data.iso"));
            File.WriteAllBytes(Path.Combine(folder, "audio.bin"), new byte[2352]);
            File.WriteAllText(Path.Combine(folder, "two.cue"), "FILE \"data.iso\" BINARY\n  TRACK 01 MODE1/2048\n    INDEX 01 00:00:00\n"
                + "FILE \"audio.bin\" BINARY\n  TRACK 02 AUDIO\n    INDEX 01 00:00:00\n");
            var info = BuildDisc.Open(Path.Combine(folder, "two.cue"));
            File.Delete(Path.Combine(folder, "audio.bin"));
            Assert.Throws<FileNotFoundException>(() => BuildDisc.Build(info, Path.Combine(folder, "two"), OutputType.BIN));
            File.Open(Path.Combine(folder, "two.bin"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void SettingsChooseOneFileATrackAndACueBesideTheCCD()
        {
            var folder = Disc.NewFolder();
            var settings = Path.Combine(Directory.GetCurrentDirectory(), "settings.json");
            File.WriteAllText(settings, "{\"MultiTrack\":true,\"CueWithCCD\":true}");
            try
            {
                Disc.Run(Disc.Cue, "--output", Path.Combine(folder, "multi"), "--type", "BIN");
                Disc.Run(Disc.Cue, "--output", Path.Combine(folder, "clone"), "--type", "CCD");
            }
            finally
            {
                File.Delete(settings);
            }
            var cue = File.ReadAllText(Path.Combine(folder, "multi.cue"));
            Assert.Contains("FILE \"multi (Track 01).bin\" BINARY", cue);
            Assert.Contains("FILE \"multi (Track 02).bin\" BINARY", cue);
            Assert.Equal(Disc.AudioSectors * 2352, new FileInfo(Path.Combine(folder, "multi (Track 02).bin")).Length);
            Assert.Contains("FILE \"clone.img\" BINARY", File.ReadAllText(Path.Combine(folder, "clone.cue")));
            foreach (var image in new[] { "multi.cue", "clone.ccd", "clone.cue" })
            {
                var output = Disc.Run(Path.Combine(folder, image));
                Assert.Contains("Tracks: 2", output);
                Assert.Equal(Lines(Disc.Run(Disc.Cue), "Files"), Lines(output, "Files"));
            }
        }

        [Fact]
        public void AnSSCDKeepsThePatchedDiscAndBuildsAgainToBin()
        {
            var folder = Disc.NewFolder();
            Disc.Run(Disc.Cue, "--region-free", "--output", Path.Combine(folder, "archive"), "--type", "SSCD");
            var output = Disc.Run(Path.Combine(folder, "archive.sscd"), "--output", Path.Combine(folder, "again"), "--type", "BIN");
            Assert.Contains("Area symbols: JTUBKAEL", output);
            Assert.Contains($"Track 02: AUDIO at {Disc.DataSectors + 150}", output);
            var again = Disc.Run(Path.Combine(folder, "again.cue"));
            Assert.Contains("Area symbols: JTUBKAEL", again);
            Assert.Contains("Tracks: 2", again);
            Assert.Equal(Lines(Disc.Run(Disc.Cue), "Files"), Lines(again, "Files"));

            // A CD-DA entry that names no track, as in an ISO of the data track alone, is kept with its bytes.
            var iso = File.ReadAllBytes(Disc.Iso);
            var name = System.Text.Encoding.ASCII.GetString(iso).IndexOf("SE.PCM;1");
            iso[name + 13] = 0x41;
            iso[name + 14] = 0x55;
            File.WriteAllBytes(Path.Combine(folder, "cdda.iso"), iso);
            Disc.Run(Path.Combine(folder, "cdda.iso"), "--output", Path.Combine(folder, "cdda"), "--type", "SSCD");
            Assert.EndsWith($"Written {Path.Combine(folder, "rebuilt.iso")}{Environment.NewLine}Finished.{Environment.NewLine}",
                Disc.Run(Path.Combine(folder, "cdda.sscd"), "--output", Path.Combine(folder, "rebuilt"), "--type", "ISO"));
            var rebuilt = Disc.Run(Path.Combine(folder, "rebuilt.iso"));
            Assert.Contains(@"\SOUND\SE.PCM 0", rebuilt);
            Assert.Equal(Lines(Disc.Run(Path.Combine(folder, "cdda.iso")), "Files"), Lines(rebuilt, "Files"));
        }
    }
}
