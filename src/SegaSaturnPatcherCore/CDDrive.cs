using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// A CD drive's data track, read through the drive's device as 2048-byte sectors:
    /// on Windows \\.\X:, elsewhere the device node, or the device mounted at the drive's mount point.
    /// </summary>
    class CDDrive : ICD
    {
        private readonly string device;
        private readonly int sectors;

        public CDDrive(string driveName)
        {
            device = GetDevice(driveName);
            using var stream = Open();
            var volumeSize = 0;
            if (stream.Length == 0 || stream.Length >= 17 * 2048)
            {
                stream.Position = 16 * 2048;
                volumeSize = BitConverter.ToInt32(stream.ReadBytes(2048), 80);
            }
            sectors = Math.Max((int)(stream.Length / 2048), volumeSize);
        }

        private static string GetDevice(string driveName)
        {
            if (File.Exists(driveName))
                return driveName;
            if (OperatingSystem.IsWindows())
                return @"\\.\" + driveName.TrimEnd('\\');
            var mountPoint = driveName.TrimEnd('/');
            var mount = File.ReadAllLines("/proc/mounts").Select(l => l.Split(' '))
                .FirstOrDefault(m => m.Length > 1 && m[1].Replace("\\040", " ") == (mountPoint == "" ? "/" : mountPoint));
            return mount?[0] ?? throw new FileNotFoundException($"No device for drive {driveName}");
        }

        private FileStream Open() => new FileStream(device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0);

        public List<int> GetTracks() => new List<int> { 0 };

        public int GetStartSector(int trackNum) => 0;

        public int GetEndSector(int trackNum) => sectors - 1;

        public bool IsAudioTrack(int trackNum) => false;

        public byte[] ReadSectors(int sector, int numberOfSectors, int sectorSize, int actualTrackStart, bool isAudio)
        {
            using var stream = Open();
            stream.Position = (long)sector * 2048;
            return stream.ReadBytes(numberOfSectors * 2048);
        }
    }
}
