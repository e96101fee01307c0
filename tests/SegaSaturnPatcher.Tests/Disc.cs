using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SegaSaturnPatcher;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SegaSaturnPatcher.Tests
{
    /// <summary>
    /// A small Saturn disc made once for the tests: genisoimage puts the IP.BIN below into the system area of
    /// an ISO with CD-XA attributes; disc.bin/disc.cue hold it in 2352-byte sectors followed by an audio track
    /// whose 2-second pregap is in the file.
    /// </summary>
    internal static class Disc
    {
        public const int AudioSectors = 300;
        public static readonly string Folder = Create();
        public static string Iso => Path.Combine(Folder, "data.iso");
        public static string Cue => Path.Combine(Folder, "disc.cue");
        public static int DataSectors => (int)(new FileInfo(Iso).Length / 2048);
        public static byte[] Level1 => Enumerable.Range(0, 5000).Select(i => (byte)(i * 31 % 251)).ToArray();

        public static byte[] IPBin(string product = "T-99901G", string areas = "U")
        {
            var ip = new byte[32768];
            void Put(int offset, string text, int length) => Encoding.ASCII.GetBytes(text.PadRight(length)).CopyTo(ip, offset);
            Put(0x00, "SEGA SEGASATURN", 16);
            Put(0x10, "SEGA TP T-999", 16);
            Put(0x20, product, 10);
            Put(0x2A, "V1.001", 6);
            Put(0x30, "20261210", 8);
            Put(0x38, "CD-1/1", 8);
            Put(0x40, areas, 10);
            Put(0x50, "JX", 16);
            Put(0x60, "TEST GAME", 112);
            ip[0xE0 + 2] = 0x18;
            new byte[] { 0x06, 0x00, 0x40, 0x00 }.CopyTo(ip, 0xF0);
            new byte[] { 0xA0, 0x0E, 0x00, 0x09 }.CopyTo(ip, 0xE00);
            Put(0xE04, "For USA and CANADA.", 28);
            new byte[] { 0x12, 0x34, 0x56, 0x78 }.CopyTo(ip, 0xE20);
            return ip;
        }

        private static string Create()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ssp-tests-" + Guid.NewGuid().ToString("N"));
            var src = Path.Combine(folder, "src");
            Directory.CreateDirectory(Path.Combine(src, "DATA", "MANY"));
            Directory.CreateDirectory(Path.Combine(src, "SOUND"));
            File.WriteAllText(Path.Combine(src, "0.BIN"), "hello saturn");
            File.WriteAllBytes(Path.Combine(src, "DATA", "LEVEL1.DAT"), Level1);
            File.WriteAllText(Path.Combine(src, "SOUND", "SE.PCM"), "abc");
            for (int i = 0; i < 80; i++)
                File.WriteAllText(Path.Combine(src, "DATA", "MANY", $"F{i:D2}.BIN"), $"file {i}");
            File.WriteAllBytes(Path.Combine(folder, "ipbin.bin"), IPBin());
            var genisoimage = Process.Start(new ProcessStartInfo("genisoimage", $"-quiet -XA -G ipbin.bin -V TESTGAME -o data.iso src") { WorkingDirectory = folder });
            genisoimage.WaitForExit();
            Assert.Equal(0, genisoimage.ExitCode);
            var iso = File.ReadAllBytes(Path.Combine(folder, "data.iso"));
            using (var bin = File.Create(Path.Combine(folder, "disc.bin")))
            {
                bin.Write(new ECC().Convert(iso, 1));
                bin.Write(new byte[150 * 2352]);
                bin.Write(Enumerable.Range(0, AudioSectors * 2352).Select(i => (byte)(i * 7)).ToArray());
            }
            File.WriteAllText(Path.Combine(folder, "disc.cue"), "FILE \"disc.bin\" BINARY\n  TRACK 01 MODE1/2352\n    INDEX 01 00:00:00\n"
                + $"  TRACK 02 AUDIO\n    INDEX 00 {MSF(iso.Length / 2048)}\n    INDEX 01 {MSF(iso.Length / 2048 + 150)}\n");
            return folder;
        }

        public static string MSF(int lba) => $"{lba / 75 / 60:D2}:{lba / 75 % 60:D2}:{lba % 75:D2}";

        public static string NewFolder()
        {
            var folder = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Runs the console program as a user would and returns what it printed.</summary>
        public static string Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(Consolez.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
